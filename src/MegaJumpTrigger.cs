/*
 * Holds only a two-dimensional jump force, set in the inspector.
 */
using UnityEngine;

public class MegaJumpTrigger : MonoBehaviour {
	
	public Vector2 jumpForce;
}
