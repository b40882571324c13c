// Stands in for the leaderboard service and the analytics service, neither reachable here: each
// call is logged.
using UnityEngine;

public static class UnifiedGameCenterGooglePlay {
	public static void showLeaderboards() {
		Debug.Log("Leaderboards: no leaderboard service is signed in");
	}
}

public static class FlurryIntegration {
	public static void logEvent(string name, params string[] keysAndValues) {
		Debug.Log("Analytics event " + name + ": " + string.Join(", ", keysAndValues));
	}
}
