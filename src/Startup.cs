/*
 * On launch, a paid build that has not yet recorded the unlock saves the full version as unlocked,
 * then scene 1 is loaded. Each remaining public method asks the assigned ads component to play one
 * ad type.
 */
using UnityEngine;

public class Startup : MonoBehaviour {
    public UnifiedAds unifiedAds;

	// Use this for initialization
	void Start () {
        if(TGConfig.isPaid() && !PlayerPrefsManager.fullVersionIsUnlocked()) {
            Debug.Log("unlocking full version on player prefs");
            PlayerPrefsManager.saveFullVersionUnlocked(true);
            // Writing the preferences to disk here means the unlock persists before the next scene
            // is loaded.
            PlayerPrefs.Save();
        }
        loadMainMenu();
	}


    protected void loadMainMenu () {
        Application.LoadLevel(1);
    }

    public void chartboostTapped () {
        unifiedAds.playAd(UnifiedAds.AdType.Chartboost);
    }
    public void admobTapped () {
        unifiedAds.playAd(UnifiedAds.AdType.Admob);
    }
    public void leadboltTapped () {
        unifiedAds.playAd(UnifiedAds.AdType.Leadbolt);
    }
    public void vungleTapped () {
        unifiedAds.playAd(UnifiedAds.AdType.Vungle);
    }
    public void unityAdsTapped () {
        unifiedAds.playAd(UnifiedAds.AdType.UnityAds);
    }

    public void amazonAdsTapped () {
        unifiedAds.playAd(UnifiedAds.AdType.Amazon);
    }
}
