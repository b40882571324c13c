using UnityEngine;

/// <summary>
/// The bike's body, a direct child of the bike's rig. Gameplay sets its axis each frame; it pushes
/// itself, plays the engine sounds, and handles the triggers it rides into.
/// </summary>
public class Bike : MonoBehaviour {
	
	public Vector2 force;
	public float maxSpeed;
	
	// Private variables
	private int horizontalAxis;
	private bool collided;
	private bool canPlayDeaccelerate;
	private GameObject checkpoint;
	private Vector3 startPos;
	private Rigidbody2D rb2d;
	
	void Awake() {
		rb2d = GetComponent<Rigidbody2D>();
		startPos = transform.parent.position;
	}
	
	void Update() {
		if (collided || Gameplay.getSingleton().isPaused()) {
			return;
		}
		
		if (horizontalAxis != 0) {
			rb2d.AddForce(force * horizontalAxis);
		}
		
		playEngineSounds();
	}
	
	// The cached sounds' indexes are the first four sound types
	private void playEngineSounds() {
		SoundManager.SoundFXType sound = SoundManager.SoundFXType.BIKE_IDLE;
		SoundManager soundManager = SoundManager.getSingleton();
		
		if (horizontalAxis == 1) {
			sound = rb2d.velocity.magnitude >= maxSpeed ? SoundManager.SoundFXType.BIKE_TOP_SPEED : SoundManager.SoundFXType.BIKE_ACCELERATE;
		} else if (canPlayDeaccelerate || soundManager.isPlayingCachedSound(SoundManager.SoundFXType.BIKE_DEACCELERATE)) {
			sound = SoundManager.SoundFXType.BIKE_DEACCELERATE;
			canPlayDeaccelerate = false;
		}
		
		for (int i = 0; i < 4; i++) {
			if (i == (int) sound) {
				soundManager.playCachedSound(sound);
			} else {
				soundManager.pauseCachedSound((SoundManager.SoundFXType) i);
			}
		}
	}
	
	public void pauseSounds() {
		for (int i = 0; i < 4; i++) {
			SoundManager.getSingleton().pauseCachedSound((SoundManager.SoundFXType) i);
		}
	}
	
	public void setHorizontalAxis(int axis) {
		horizontalAxis = axis;
	}
	
	public void setCanPlayDeaccelerate(bool canPlay) {
		canPlayDeaccelerate = canPlay;
	}
	
	public bool playerCollided() {
		return collided;
	}
	
	public void setPlayerCollided(bool collided) {
		this.collided = collided;
		
		if (collided) {
			pauseSounds();
			SoundManager.getSingleton().playSound(SoundManager.SoundFXType.GRANNY_CRASH);
		}
	}
	
	public GameObject getCheckpoint() {
		return checkpoint;
	}
	
	public void setCheckpoint(GameObject checkpoint) {
		this.checkpoint = checkpoint;
	}
	
	public Vector3 getRespawnPos() {
		return checkpoint != null ? checkpoint.transform.position : startPos;
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		MegaJumpTrigger megaJump = other.GetComponent<MegaJumpTrigger>();
		if (megaJump != null) {
			rb2d.AddForce(megaJump.jumpForce, ForceMode2D.Impulse);
			return;
		}
		
		Gameplay gameplay = Gameplay.getSingleton();
		GameObject obj = other.gameObject;
		if (!obj.name.StartsWith("checkpoint_") || gameplay.alreadyReachedCheckpoint(obj)) {
			return;
		}
		
		gameplay.addReachedCheckpoint(obj);
		checkpoint = obj;
		SoundManager.getSingleton().playSound(SoundManager.SoundFXType.GRANNY_HAPPY_1);
		
		// Stage places the level's end after its checkpoints
		if (obj.transform.GetSiblingIndex() == obj.transform.parent.childCount - 1) {
			gameplay.finishedLevel();
		}
	}
}
