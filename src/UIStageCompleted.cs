/*
 * Fills the stage-completed screen with the current stage's level times from saved prefs, and on
 * continue returns to the menu, by the delayed campaign path when the full version is unlocked or
 * straight to level select otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class UIStageCompleted : MonoBehaviour {

	public GameObject scoresTextsParent;
	public Text totalScoreText;
	
	private Text[] scoresTexts;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// Public methods
	public void showScores() {
		scoresTexts = scoresTextsParent.GetComponentsInChildren<Text>();
		
		if (scoresTexts == null || scoresTexts.Length == 0) {
			Debug.Log ("scores texts is null");
			
			return;	
		}
		
		Gameplay gameplay = Gameplay.getSingleton();
		
		int numOfLevels = Gameplay.getNumOfLevels();
		
		List<string> scores = PlayerPrefsManager.getCurrentTimesOfStage (Gameplay.getStage(), numOfLevels);
		
		// Each level's text is indexed by level, so there must be at least numOfLevels Text
		// children and list entries.
		for (int level = 0; level < numOfLevels; level++) {
			Debug.Log (string.Format("Time level {0} stage {1}: {2}", level + 1, Gameplay.getStage(), scores[level]));
			
			scoresTexts[level].text = scores[level];
		}
		
		// Takes the last list entry as the total, while the loop shows only the first numOfLevels
		// entries.
		totalScoreText.text = scores [scores.Count - 1];
	}
	
	public void facebookTapped () {
		Debug.Log ("facebookTapped");
		Debug.Log ("will post to android");
		AndroidSocialGate.StartShareIntent("I finished a stage from TurboGrannies!", "Can you also do it? Grab the game here (for iOS and Android): http://www.bike-racing-game.example", "fb");
	}
	
	public void continueTapped () {
		if (PlayerPrefsManager.fullVersionIsUnlocked()) {
			StartCoroutine (Gameplay.getSingleton().loadMainMenu ());
		} else {
			Gameplay.getSingleton().loadMainMenuAtLevelSelect();
		}
	}
}
