using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: input, crashes and respawns, checkpoints, finishing and scene changes. Scene index
/// is the level index plus one.
/// </summary>
public class Gameplay : MonoBehaviour {
	
	// Static variables
	private static Gameplay _singleton;
	
	// Public variables
	public GameObject bikePrefab;
	public Bike bike;
	
	// Private variables
	protected Vector3 lastAcceleration;
	protected bool hasFinishedLevel;
	protected bool isRespawning;
	protected List<GameObject> reachedCheckpoints;
	protected GlobalObject globalObject;
	
	protected float accelerometerSensitivity;
	
	// Static methods
	public static int getStage () {
		return getStage (Application.loadedLevel);
	}
	
	/// <summary>
	/// Takes a scene index. Scenes 2 to 8 are stage 1, 9 to 15 stage 2, 16 to 22 stage 3, 23 to 30
	/// stage 4, and 31 on stage 5. Stage 4 has eight levels.
	/// </summary>
	public static int getStage(int index) {
		if (index <= 8) {
			return 1;	
		} else if (index <= 15) {
			return 2;
		} else if (index <= 22) {
			return 3;
		} else if (index <= 30) {
			return 4;
		} else {
			return 5;
		}
	}
	
	public static int getLevel () {
		return getLevel (Application.loadedLevel - 1);
	}
	
	// Levels are counted per stage: 1, 2, 3, ..., 1, 2, 3, etc.
	// This method takes stage index (shown at application.levels), and level and returns the 
	// correct level number
	public static int getLevel (int index) {
		if (index <= 7) {
			return index;
		} else if (index <= 14) {
			return (index - 7);
		} else if (index <= 21) {
			return (index - 14);
		} else if (index <= 29) {
			return (index - 21);
		} else {
			return (index - 29);	
		}
	}
	
	public static int getNumOfLevels() {
		int index = Application.loadedLevel - 1;
		// Only stage 4 (level indexes 22 to 29) has eight levels.
		if (index >= 22 && index <= 29) {
			return 8;	
		} else {
			return 7;
		}
	}
	
	public static bool currentLevelIsLastOfStage() {
		return (getLevel () == getNumOfLevels());
	}
	
	// Unity methods
	void Awake() {
		_singleton = this;
		
		reachedCheckpoints = new List<GameObject>();
		
		accelerometerSensitivity = PlayerPrefsManager.getAccelerometerSensitivity ();
	}
	
	// Use this for initialization
	void Start () {
		// get the global object
		globalObject = FindObjectOfType<GlobalObject> ();
		
		// Infinity marks that there is no previous accelerometer sample, so the first frame after
		// start or respawn applies no torque.
		lastAcceleration = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		
		if (getLevel () == 1 && globalObject.isCampaign()) {
			PlayerPrefsManager.resetTotalTimeOfStage (getStage ());
		}
		
		FlurryIntegration.logEvent ("TGNEW_playLevel", "level", getStage () + ":" + getLevel ());
	}
	
	// Methods
	public static Gameplay getSingleton() {
		return _singleton;
	}
	
	public void setAccelerometerSensitivity(float sensitivity) {
		accelerometerSensitivity = sensitivity;
	}
	
	// Update is called once per frame
	void Update () {
		if (bike.playerCollided() || hasFinishedLevel || isPaused()) {
			return;
		}
		
		// Check if mouse button is down, and set bike axis accordingly
		int axis = 0;
		if (Input.GetMouseButton(0)) {
			// The right half of the screen gives axis 1 and the left half gives -1.
			if (Input.mousePosition.x >= Screen.width * .5) {
				axis = 1;
			} else {
				axis = -1;
			}
		}
		
		if (Input.GetMouseButtonUp(0)) {
			bike.setCanPlayDeaccelerate(true);
		}
		
		bike.setHorizontalAxis (axis);
		
		// Accelerometer controls
		if (lastAcceleration.x != float.PositiveInfinity) {
			Vector3 change = Input.acceleration - lastAcceleration;
			Rigidbody2D rb2d = bike.GetComponent<Rigidbody2D>();
			// Torque comes from the change in tilt since the last frame, not from the absolute
			// tilt.
			rb2d.AddTorque(change.x * -550 * accelerometerSensitivity, ForceMode2D.Impulse);
		} 
		
		lastAcceleration = Input.acceleration;
	}
	
	public void respawnBike() {
		// Guards against a second respawn starting while one is under way.
		if (isRespawning) {
			Debug.Log ("We are already respawning");
			return;	
		}
		
		isRespawning = true;
		
		Vector3 respawnPos = bike.getRespawnPos();
		GameObject checkpoint = bike.getCheckpoint();
		
		// The bike's parent holds the whole rig, so the parent is destroyed and re-created from
		// the prefab.
		Destroy (bike.transform.parent.gameObject);
		
		GameObject bikeObj = (GameObject) Instantiate (bikePrefab);
		bike = bikeObj.GetComponentsInChildren<Bike>()[0];
		
		bike.transform.parent.position = respawnPos;
		bike.setCheckpoint(checkpoint);
		
		lastAcceleration = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		
		isRespawning = false;
	}
	
	public void playerCollided() {
		// Only the first crash counts, and none after the finish, so respawnAfterDelay runs once
		// per crash.
		if (!bike.playerCollided() && !hasFinishedLevel) {
			bike.setPlayerCollided(true);
			StartCoroutine(respawnAfterDelay());
			
			FlurryIntegration.logEvent ("TGNEW_playerCollided", "level", getStage () + ":" + getLevel(), "pos", bike.transform.position.ToString ());
		}
	}
	
	protected IEnumerator respawnAfterDelay() {
		yield return new WaitForSeconds(1.5f);
		respawnBike();
	}
	
	public Bike getBike() {
		return bike;	
	}
	
	public void finishedLevel() {
		hasFinishedLevel = true;
		// timeSinceLevelLoad resets when a scene loads, so a respawn does not reset the timer.
		float time = Time.timeSinceLevelLoad;
		
		Debug.Log (string.Format ("Finished level of stage: {0} level: {1}", getStage(), getLevel ()));
		
		// save current level record
		PlayerPrefsManager.saveRecordOfLevel (getStage (), getLevel (), time);
		
		if (globalObject.isCampaign()) {
			// update total time per stage
			addTimeToTotalTimeCurrentStage (time);
			
			// save record of stage if current level is the last of it
			if (currentLevelIsLastOfStage()) {
				PlayerPrefsManager.saveRecordOfStage(getStage ());
				
				InGameGUIManager.getSingleton().onStageCompleted();
			}
			
			// update last level played of stage
			PlayerPrefsManager.saveLastLevelOfStage (Gameplay.getStage(), Gameplay.getLevel());
			
			// On the last level of a stage the campaign does not leave here; the stage-completed
			// screen leads on through continueTapped.
			if (!currentLevelIsLastOfStage()) {
				StartCoroutine(loadMainMenu());
			}
		} else {
			// return to level select (time trial)
			StartCoroutine (loadMainMenu());
		}
		
		FlurryIntegration.logEvent ("TGNEW_finishedLevel", "level", getStage () + ":" + getLevel(), "time", time.ToString ());
	}
	
	public IEnumerator loadMainMenu() {
		yield return new WaitForSeconds (1.25f);

		// load either the next level or the level we played the last time
		int index = globalObject.isCampaign() ? Application.loadedLevel + 1 : Application.loadedLevel;
		
		// set level panel to show when going back to the main menu
		globalObject.setPanelToOpen ((PanelType) getStage (index));
		
		// set last level played. DEPRECATED
		globalObject.lastLevelPlayed = Application.loadedLevel - 1;
		
		// set globalObject to show an ad in next UserInterface scene
		globalObject.setShouldDisplayAd (true);
		
		Application.LoadLevel (1);
	}
	
	/** Method called when user is playing a timetrial and wins a race. Returns to level select screen */
	public void loadMainMenuAtLevelSelect() {
		// set level panel to show when going back to the main menu
		globalObject.setPanelToOpen (PanelType.PANEL_LEVEL_SELECT);
		
		// set globalObject to show an ad in next UserInterface scene
		globalObject.setShouldDisplayAd (true);
		
		Application.LoadLevel (1);
	}
	
	protected IEnumerator loadNextLevel() {
		yield return new WaitForSeconds(1.0f);
		
		if (Application.loadedLevel == 37) {
			Application.LoadLevel(1);
		} else {
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}
	
	public void togglePause() {
		if (Time.timeScale > 0f) {
			Time.timeScale = 0f;
            bike.pauseSounds();
		} else {
			Time.timeScale = 1f;
		}
	}
	
	public void pause() {
		Time.timeScale = 0;
        bike.pauseSounds();
	}
	
	public void resume() {
		Time.timeScale = 1;
	}
	
	public bool isPaused() {
		// Any time scale below 0.5 counts as paused.
		return Time.timeScale < 0.5;	
	}
	
	public bool isFinished() {
		return hasFinishedLevel;	
	}
	
	public void addReachedCheckpoint(GameObject obj) {
		reachedCheckpoints.Add (obj);
	}
	
	// this method should be used basically for controllers
	public bool alreadyReachedCheckpoint(GameObject obj) {	
		foreach (GameObject reachedObj in reachedCheckpoints) {
			if (reachedObj == obj) {
				return true;
			}
		}
		
		return false;
	}
	
	public float getTotalTimeCurrentStage() {
		return PlayerPrefsManager.getTotalTimeOfStage (getStage());
	}
	
	public void addTimeToTotalTimeCurrentStage(float time) {
		PlayerPrefsManager.addTimeToTotalTimeOfStage (getStage(), time);
	}
}
