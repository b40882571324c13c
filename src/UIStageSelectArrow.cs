using UnityEngine;

/// <summary>
/// Bobs the arrow up and down by up to offset units at speed units per second.
/// </summary>
public class UIStageSelectArrow : MonoBehaviour {
	
	public float offset;
	public float speed;
	
	// Private variables
	private float currOffset;
	private float sign;
	private float bottom;
	private float top;
	private RectTransform rectTransform;
	
	// Use this for initialization
	void Start () {
		rectTransform = GetComponent<RectTransform>();
		
		// punt: Asumes the bounds of the arrow are the ones defined at A_Stage_Selection scene
		sign = 1;
		// Works from the arrow's starting bounds. The arrow moves from there by up to offset in
		// one direction, then by a full offset back each swing.
		bottom = rectTransform.offsetMin.y;
		top = rectTransform.offsetMax.y;
		
		rectTransform = GetComponent<RectTransform> ();
	}
	
	// Update is called once per frame
	void Update () {
		float slide = speed * Time.deltaTime * sign;
		bool shouldInverse = false;
		
		if (Mathf.Abs (slide) + Mathf.Abs (currOffset) > offset) {
			// Clamps the last step so the swing ends exactly at offset, then turns around.
			slide = (offset - Mathf.Abs (currOffset)) * sign;
			shouldInverse = true;
		}
		
		bottom += slide;
		top += slide;
		
		rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottom);
		rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, top);
		
		if (shouldInverse) {
			currOffset = 0;
			sign = -sign;
		} else {
			currOffset += slide;
		}
	}
}
