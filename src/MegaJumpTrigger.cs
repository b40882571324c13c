using UnityEngine;

/// <summary>
/// Holds a force value only; Bike applies it when it enters the trigger.
/// </summary>
public class MegaJumpTrigger : MonoBehaviour {
	
	public Vector2 jumpForce;
}
