using UnityEngine;

/// <summary>
/// Moves this object toward the bike's x and y every frame, with a damped ease rather than snapping
/// to it.
/// </summary>
public class SmoothFollow : MonoBehaviour {
	public float smoothTime = 0.1f;

    protected Gameplay gameplay;

	// Once you have Transform component attached, it is 
	// significantly faster to use it instead of "transform",
	// which is a shortcut to GetComponent (Transform) and
	// uses a hash table to retrieve the transform component.
	private Transform thisTransform;

	// Added these global variables for the smooth damping over time.
	private float xVelocity = 0.0f;
	private float yVelocity = 0.0f;
	
	// You can use Start instead of Awake, since script component 
	// gets initialized after all the Awake calls are made.
	void Start() {
		thisTransform = transform;
        gameplay = Gameplay.getSingleton();
	}
	
	void Update() {
		Transform targetBike = gameplay.getBike().transform;
	
		// Each axis needs its own velocity field, because SmoothDamp reads and updates it between
		// frames.
		float newX = Mathf.SmoothDamp(thisTransform.position.x, targetBike.position.x,ref xVelocity, smoothTime);
		float newY = Mathf.SmoothDamp(thisTransform.position.y, targetBike.position.y,ref yVelocity, smoothTime);
		
		// Z is taken from this object's current position, so only x and y follow the bike.
		thisTransform.position = new Vector3(newX, newY, thisTransform.position.z);
	}
}
