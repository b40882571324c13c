using UnityEngine;

/// <summary>
/// Any collision with the head counts as a crash; Gameplay ignores repeats.
/// </summary>
public class GrannyHead : MonoBehaviour {

	// When collides with something, player has lost
	void OnCollisionEnter2D(Collision2D collision) {
		Gameplay.getSingleton().playerCollided();
	}
}
