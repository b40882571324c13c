using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu controller for the main scene. One instance per scene, reachable through getSingleton once
/// Awake has run.
/// </summary>
public class UIManager : MonoBehaviour {
	
	// Variables
	public GameObject[] panels;			/** The panels of this menu */
	/// <summary>
	/// Indexed by the int value of PanelType, so array order must match the enum order.
	/// </summary>
	public Image[] panelsBgs;			/** The Images of the panels */
	
	public string[] panelsBgsSpriteNames;	/** The names of the sprites for the different panels */
	
	public ScoreButton[] scoreButtons;	/** The score buttons */
	public GameObject scoreRowsParent; 	/** The parent containing the ScoreRows */
	
	public Text fullVersionPriceLabel;	/** The UI label showing the price of the full version */
	
	public Sprite[] mainMenuPanelBGs;	/** The sprites for the background of the main menu (one for lite and other for full) */
	public Sprite[] stageSelectPanelBGs;	/** The sprites for the background of the stage select menu (one for lite and other for full) */
	
	public Button getFullVersionButton;	/** The button for getting the full version */
	
	/** Variables */
	protected PanelType currPanel;			/** The current panel being displayed to the user */
	protected int currLevel;				/** The current level selected by the user */
	protected GlobalObject globalObject; /** Object used to store information about levels completed */
	protected Dictionary<int, StageRecord[]> records;	/** The records of each stage */
	private ScoreRow[] scoreRows; 		/** The single row components of the score board */
	
	private static UIManager singleton;			/** The single instance */
	private Stack<PanelType> stack;			/** The stack of panels */
	
	// Public methods
	public static string formatTime (float time) {
		int totalTimeInt = (int) time;
		
		int minutes = totalTimeInt / 60;
		int centseconds = (int) ((time - totalTimeInt) * 100);
		string seconds = (totalTimeInt % 60).ToString ("D2");
		string minutesStr = minutes.ToString ("D2");
		string centsecondsStr = centseconds.ToString ("D2");
		
		return minutesStr + ":" + seconds + ":" + centsecondsStr;
	}
	
	// Unity methods
	private void Awake() {
		// Set in Awake so other objects can reach the menu from their own Start.
		singleton = this;
	}
	
	private void Start () {
		Debug.Log ("UIManager::Start");
		
		// get the global object
		globalObject = FindObjectOfType<GlobalObject> ();
		
		// Passing true also collects rows on inactive objects, so the score panel can be filled
		// while it is hidden.
		scoreRows = scoreRowsParent.GetComponentsInChildren<ScoreRow> (true);
		
		stack = new Stack<PanelType>();
		
		// load records from PlayerPrefs
		loadRecords();
		
		// fill information about game BEFORE showing the current panel
		showScore (StageType.MOUNTAINS);
		
		// Does the user have to return to some panel?
		currPanel = globalObject.getPanelToOpen();
		// This goes through showPanel, so it relies on stack being created above; the stack stays
		// empty until this first push.
		showPanel(currPanel);
		
		// should we display an ad?
		if (globalObject.getShouldDisplayAd()) {
			StartCoroutine(showAd());
			// The flag is cleared at once, so only one ad shows per return to the menu.
			globalObject.setShouldDisplayAd(false);
		}
		
		// set full/lite version dependent GUI
		setupVersionDependentGUI();
	}
	
	// Methods
	public static UIManager getSingleton() {
		return singleton;
	}
	
	// This method is called each time a button from the main menu is pressed
	public void openMountainsPanel() {
		openStagePanel(PanelType.PANEL_MOUNTAINS);
		
	}
	
	public void openSuburbiaPanel() {
		openStagePanel(PanelType.PANEL_SUBURBIA);
		
	}
	
	public void openFloridaPanel() {
		openStagePanel(PanelType.PANEL_FLORIDA);
	}
	
	public void openDesertPanel() {
		openStagePanel(PanelType.PANEL_DESERT);
	}
	
	public void openLasVegasPanel() {
		openStagePanel(PanelType.PANEL_LAS_VEGAS);
	}
	
	/** Set the new stage panel as current and show it */
	public void openStagePanel(PanelType panel) {
		// Without the full version only the mountains stage opens; any other stage goes to the
		// purchase flow.
		if (PlayerPrefsManager.fullVersionIsUnlocked() || panel == PanelType.PANEL_MOUNTAINS) {
			currPanel = panel;
			showPanel(currPanel);
		} else {
			getFullVersionTapped();
		}
	}
	
	public void openLevelSelectPanel() {
		globalObject.setTimeTrial(false);
		
		// Resets the time-trial selection to level 1 when entering campaign level select.
		globalObject.lastLevelPlayed = 1;
		
		currPanel = PanelType.PANEL_LEVEL_SELECT;
		showPanel(currPanel);
	}
	
	public void openScorePanel() {
		currPanel = PanelType.PANEL_SCORE;
		showPanel(currPanel);
	}
	
	public void openTimeTrialPanel() {
		globalObject.setTimeTrial(true);
		currPanel = PanelType.PANEL_LEVEL_SELECT;
		showPanel(currPanel);
	}
	
	public void openAboutPanel() {
		currPanel = PanelType.PANEL_ABOUT;
		showPanel(currPanel);
	}
	
	public void backToMainPanel() {
		currPanel = PanelType.PANEL_MAIN;
		showPanel(currPanel);
	}
	
	public void backToLevelSelectPanel() {
		globalObject.lastLevelPlayed = 1;
		currPanel = PanelType.PANEL_LEVEL_SELECT;
		showPanel(currPanel);
	}
	
	/// <summary>
	/// First global level index of each stage, e.g. suburbia starts at 8, so its third button gives
	/// level 10. Non-stage panels return 0.
	/// </summary>
	protected int baseLevelIndex() {
		switch (currPanel) {
		case PanelType.PANEL_MOUNTAINS: return 1;
		case PanelType.PANEL_SUBURBIA: return 8;
		case PanelType.PANEL_FLORIDA: return 15;
		case PanelType.PANEL_DESERT: return 22;
		case PanelType.PANEL_LAS_VEGAS: return 30;
		default: return 0;
		}
	}
	
	// Time trial stage selection methods
	public void stage1() {
		Debug.Log("Stage 1 clicked");
		currLevel = baseLevelIndex();
		
		selectStageButton(1);
	}
	
	public void stage2() {
		Debug.Log("Stage 2 clicked");
		
		currLevel = baseLevelIndex() + 1;
		
		selectStageButton(2);
	}
	
	public void stage3() {
		Debug.Log("Stage 3 clicked");
		currLevel = baseLevelIndex() + 2;
		
		selectStageButton(3);
	}
	
	public void stage4() {
		Debug.Log("Stage 4 clicked");
		
		currLevel = baseLevelIndex() + 3;
		
		selectStageButton(4);
	}
	
	public void stage5() {
		Debug.Log("Stage 5 clicked");
		
		currLevel = baseLevelIndex() + 4;
		
		selectStageButton(5);
	}
	
	public void stage6() {
		Debug.Log("Stage 6 clicked");
		
		currLevel = baseLevelIndex() + 5;
		
		selectStageButton(6);
	}
	
	public void stage7() {
		Debug.Log("Stage 7 clicked");
		
		currLevel = baseLevelIndex() + 6;
		
		selectStageButton(7);
	}
	
	public void stage8() {
		Debug.Log("Stage 8 clicked");
		
		currLevel = baseLevelIndex() + 7;
		
		selectStageButton(8);
	}
	
	/// <summary>
	/// Always hides every other panel before showing this one.
	/// </summary>
	public void showPanel(PanelType panelType) {
		showPanel(panelType, true);
	}
	
	// Methods
	public void showPanel(PanelType panelType, bool hideOthers) {
		// Every call pushes, including re-showing the same panel, so closePanel goes back one
		// push, not one distinct screen.
		stack.Push(panelType);
		
		if (hideOthers) {
			hideAllPanels();
		}
		
		GameObject chosenPanel = panels[(int) panelType];
		
		chosenPanel.SetActive(true);
		
		if (panelType.isStagePanel()) {
			StageButton[] levelButtons = chosenPanel.GetComponentsInChildren<StageButton>();
			
			// GetComponentsInChildren returns an empty array rather than null, so this check does
			// not stop an empty panel.
			if (levelButtons == null) {
				return;
			}
			
			// Takes the first TimeTrialComponent, inactive ones included, so each stage panel must
			// contain at least one.
			TimeTrialComponent timeTrialComponent = chosenPanel.GetComponentsInChildren<TimeTrialComponent>(true)[0];
			if (globalObject.isTimeTrial()) {
				timeTrialComponent.gameObject.SetActive (true);
				getStagePanel().restartProgressButton.SetActive(false);
				// In time trial the level last played (level 1 from the level select) is selected,
				// and Play starts it.
				selectStageButton (Gameplay.getLevel (globalObject.lastLevelPlayed));
				currLevel = baseLevelIndex() + Gameplay.getLevel (globalObject.lastLevelPlayed) - 1;
			} else {
				timeTrialComponent.gameObject.SetActive (false);
				// punt: only necessary in the allofglow panel
				getStagePanel().restartProgressButton.SetActive(true);
				
				// show right selected level button
				int lastLevel = PlayerPrefsManager.getLastLevelOfStage((int) panelType);
				// The saved last level is a zero-based button index, so buttons before it show as
				// completed, it shows as active, and those after show as uncompleted.
				currLevel = baseLevelIndex() + lastLevel;
				for (int i = 0; i < levelButtons.Length; i++) {
					if (i == lastLevel) {
						levelButtons[i].setupAsActive ();
					} else {
						if (i < lastLevel) {
							levelButtons[i].setupAsCompleted(false);
						} else {
							levelButtons[i].setupAsUncompleted();
						}
					}
				}
			}
			
		}
	}
	
	// Method to close current panel
	public void closePanel() {
		// Needs at least two entries. With one, the second Pop on the emptied stack throws.
		// showPanel pushes the previous panel back.
		stack.Pop();
		currPanel = stack.Pop();
		showPanel(currPanel);
	}
	
	/** Hide all panels */
	public void hideAllPanels() {
		foreach (GameObject obj in panels) {
			if (obj != null) {
				obj.SetActive(false);
			}
		}
	}
	
	/** Restart current stage */
	public void restartStage() {
		StagePanel stagePanel = getStagePanel();
		
		if (stagePanel != null) {
			stagePanel.restartProgressComponent.SetActive(true);
		}
	}
	
	public void restartProgressYesTapped() {
		PlayerPrefsManager.resetStage((int) currPanel);
		
		getStagePanel().restartProgressComponent.SetActive(false);
		showPanel (currPanel);
	}
	
	public void restartProgressNoTapped() {
		getStagePanel().restartProgressComponent.SetActive(false);
	}
	
	public void playStage() {
		Debug.Log("play stage " + currLevel);
		// In the lite version, reaching global level 8 (the first suburbia level) brings up the
		// purchase panel instead of loading the level.
		if (!PlayerPrefsManager.fullVersionIsUnlocked() && currLevel == 8) {
			Debug.Log("will show buy panel");
			// check if full version product in loaded
			if (UnifiedInAppManager.getSingleton().fullVersionProductIsLoaded()) {
				fullVersionPriceLabel.text = UnifiedInAppManager.getSingleton().getFullVersionPrice();
				showPanel(PanelType.PANEL_UNLOCK_FULL_VERSION);
			} else {
				// restart stage
				restartStage();
			}
		} else {
			loadLevel (currLevel);
		}
	}
	
	public void checkIn() {
	}
	
	public void scoreMountain() {
		showScore(StageType.MOUNTAINS);
	}
	
	public void scoreDesert() {
		showScore (StageType.DESERT);
	}
	
	public void scoreLasVegas() {
		showScore (StageType.LAS_VEGAS);
	}
	
	public void scoreFlorida() {
		showScore (StageType.FLORIDA);
	}
	
	public void scoreSuburbia() {
		showScore (StageType.SUBURBIA);
	}
	
	private void showScore(StageType stage) {
		int stageNumber = (int) stage;
		
		for (int i = 0; i < scoreButtons.Length; i++) {
			if (i + 1 == stageNumber) {
				scoreButtons[i].highlight();
			} else {
				scoreButtons[i].dehighlight();
			}
		}
		
		fillScoreRows(stage);
	}
	
	// Private methods
	/** Load stages records from PlayerPrefs */
	private void loadRecords() {
		records = new Dictionary<int, StageRecord[]>();
		
		// Stages are keyed 1 to 5, matching the int values of StageType used in fillScoreRows.
		for (int stage = 1; stage < 6; stage++) {
			StageRecord[] stageRecords = PlayerPrefsManager.getRecordsOfStage (stage);
			records.Add (stage, stageRecords);
		}
	}
	
	/** Fill rows with info on the stages records */
	private void fillScoreRows(StageType stage) {		
		StageRecord[] stageRecords = records[(int) stage];
		for (int i = 0; i < scoreRows.Length; i++) {
			// Each stage must store at least as many records as there are score rows, or this
			// indexes out of range.
			scoreRows[i].setup(i + 1, stageRecords[i].time);
		}
	}
	
	/** Load a specified level */
	private void loadLevel(int level) {
		Debug.Log("Loading level: " + level);
		
		currLevel = level;
		
		globalObject.setFirstLoop (false);
		
		// Scene index is one above the level index, since scene 1 is the menu (loadMainMenu loads
		// scene 1).
		Application.LoadLevel (currLevel + 1);
	}
	
	private void selectStageButton(int level) {
		StageButton[] stageButtons = panels[(int) currPanel].GetComponentsInChildren<StageButton>();
		
		if (stageButtons == null) {
			return;
		}
		
		foreach (StageButton b in stageButtons) {
			// Matches the button's per-stage level number (1 to 8), not the global level index.
			if (b.level == level) {
				b.setupAsSelected();
				
				// show time trial and its score
				setupTimeTrialComponent (b.stageType, level);
			} else {
				b.setupAsCompleted(true);
			}
		}
	}
	
	private void setupTimeTrialComponent (StageType stageType, int level) {
		TimeTrialComponent timeTrial = panels[(int) currPanel].GetComponentsInChildren<TimeTrialComponent>()[0];
		
		timeTrial.setTime (PlayerPrefsManager.getRecordOfLevel ((int) stageType, level));
	}
	
	private StagePanel getStagePanel() {
		return panels[(int) currPanel].GetComponent<StagePanel>();
	}
	
	public void gameCenterTapped() {
		UnifiedGameCenterGooglePlay.showLeaderboards ();
	}
	
	public void closeFullVersionTapped() {
		closePanel();
	}
	
	public void buyFullVersionTapped() {
		UnifiedInAppManager.getSingleton().buyPremium();
	}
	
	public void restorePurchasesTapped() {
		UnifiedInAppManager.getSingleton().restorePurchases();
	}
	
	public void rateTapped() {
		
		if (TGConfig.isAmazon) {
			Debug.Log ("Opening amazon page");
			AndroidNativeUtility.OpenAppRatingPage ("http://www.amazon.com/gp/mas/dl/android?p=com.talvitix.turbogrannies_lite");
		} else if (TGConfig.isSamsung) {
			AndroidNativeUtility.OpenAppRatingPage ("samsungapps://ProductDetail/com.talvitix.turbogrannies_lite");
		} else {
			if (TGConfig.isPaid()) {
				AndroidNativeUtility.OpenAppRatingPage("https://play.google.com/store/apps/details?id=com.talvitix.turbogrannies");
			} else {
				AndroidNativeUtility.OpenAppRatingPage("https://play.google.com/store/apps/details?id=com.talvitix.turbogrannies_lite");
			}
		}
	}
	
	public void moreGamesTapped () {
		UnifiedAds.getSingleton().playAvailableAd();
	}
	
	// static methods
	public static void showMessage (string title, string message) {
		AndroidMessage.Create (title, message);
	}
	
	public void getFullVersionTapped() {
		Debug.Log ("getFullVersionTapped");
		
		// check if full version product in loaded
		if (UnifiedInAppManager.getSingleton().fullVersionProductIsLoaded()) {
			Debug.Log ("aki");
			fullVersionPriceLabel.text = UnifiedInAppManager.getSingleton().getFullVersionPrice();
			showPanel(PanelType.PANEL_UNLOCK_FULL_VERSION);
		} else {
			showMessage ("Billing unavailable", "Please try again later");
		}
		
	}
	
	// Display video ad at main menu
	protected IEnumerator showAd() {
		Debug.Log ("showAd");
		yield return new WaitForSeconds(.75f);
		
		UnifiedAds.getSingleton().playVideoAd(null, null);
	}
	
	public void onVideoAdShown() {
		Debug.Log ("UIManager::onVideoAdShown");
	}
	
	public void onVideoAdFailed() {
		Debug.Log ("UIManager::onVideoAdFailed");
	}
	
	// Change background on lite and full version
	public void setupVersionDependentGUI() {
		Image mainMenuPanelBg = panels[(int) PanelType.PANEL_MAIN].GetComponent<Image>();
		Image stageSelectionPanelBg = panels[(int) PanelType.PANEL_LEVEL_SELECT].GetComponent<Image>();
		
		int index = -1;
		
		if (PlayerPrefsManager.fullVersionIsUnlocked ()) {
			// Index 1 is the full-version sprite and 0 is the lite one, in both background arrays.
			index = 1;
			
			// disable buy full version button
			getFullVersionButton.interactable = false;
		} else {
			index = 0;
			getFullVersionButton.interactable = true;
		}
		
		mainMenuPanelBg.sprite = mainMenuPanelBGs[index];
		stageSelectionPanelBg.sprite = stageSelectPanelBGs[index];
	}
	
	// Full version should not be buyable after the shop is opened in certain situations
	// Hides it
	public void hideBuyFullVersionPanel() {
		Debug.Log ("hideBuyFullVersionPanel");
		panels[(int) PanelType.PANEL_UNLOCK_FULL_VERSION].SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Quit the application if you press the "Escape" key
        if (Input.GetKey("escape") == true)
            Application.Quit();
	}
}
