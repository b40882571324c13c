using UnityEngine;
using UnityEngine.UI;

public class ScoreButton : MonoBehaviour {
	
	public Sprite normalSprite;
	public Sprite highlightedSprite;
	
	public void highlight() {
		GetComponent<Image>().sprite = highlightedSprite;
	}
	
	public void dehighlight() {
		GetComponent<Image>().sprite = normalSprite;
	}
}
