// Stands in for the ad networks' side of the game: no ad network is reachable here, so each request
// is logged with the fact that no ad was shown.
using System;
using UnityEngine;

public class UnifiedAds : MonoBehaviour {
	public enum AdType { Chartboost, Admob, Leadbolt, Vungle, UnityAds, Amazon }

	private static UnifiedAds singleton;

	void Awake() {
		singleton = this;
		DontDestroyOnLoad(gameObject);
	}

	public static UnifiedAds getSingleton() {
		return singleton;
	}

	public void playAd(AdType type) {
		Debug.Log("UnifiedAds: " + type + " ad asked for; no ad network reachable, no ad shown");
	}

	public void playAvailableAd() {
		Debug.Log("UnifiedAds: any ad asked for; no ad network reachable, no ad shown");
	}

	public void playVideoAd(Action onShown, Action onFailed) {
		Debug.Log("UnifiedAds: video ad asked for; no ad network reachable, no ad shown");
		onFailed?.Invoke();
	}
}
