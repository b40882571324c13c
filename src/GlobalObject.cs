/*
 * Keeps state that outlives scene loads, since Awake marks the object to persist: the menu panel
 * to open next, time-trial versus campaign mode, a pending-ad flag and whether the menu music is
 * still on its first loop.
 */
using UnityEngine;

public class GlobalObject : MonoBehaviour {
	
	public int lastLevelPlayed = 1;
	
	// Private variables
	private PanelType panelToOpen;
	private bool firstLoop;
	private bool timeTrial;
	private bool shouldDisplayAd;
	
	// Unity methods 
	// Awake is called when the script instance is being loaded.
    void Awake() {
		DontDestroyOnLoad(this);
		firstLoop = true;
	}
	
	// Public methods
	public void setPanelToOpen(PanelType panel) {
		panelToOpen = panel;
	}
	
	public PanelType getPanelToOpen() {
		Debug.Log ("GlobalObject:: panelToOpen: " + panelToOpen + " Last Application.level played: " + lastLevelPlayed);
		return panelToOpen;
	}
	
	public void setFirstLoop(bool firstLoop) {
		this.firstLoop = firstLoop;
	}
	
	public void setShouldDisplayAd(bool shouldDisplay) {
		shouldDisplayAd = shouldDisplay;
	}
	
	public bool isFirstLoop() {
		return firstLoop;
	}
	
	public void setTimeTrial(bool timeTrial) {
		this.timeTrial = timeTrial;
	}
	
	public bool isTimeTrial() {
		return timeTrial;
	}
	
	/// <summary>
	/// Campaign is just the inverse of the time-trial flag; there is no separate mode field.
	/// </summary>
	public bool isCampaign() {
		return !timeTrial;
	}
	
	public bool getShouldDisplayAd() {
		return shouldDisplayAd;
	}
}
