// Stands in for the leaderboard service, which can't be reached here: each call is logged.
using UnityEngine;

public static class UnifiedGameCenterGooglePlay {
	public static void showLeaderboards() {
		Debug.Log("Leaderboards: no leaderboard service is signed in");
	}
}
