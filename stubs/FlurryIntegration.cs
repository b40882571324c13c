// Stands in for the analytics service, which can't be reached here: each event is logged.
using UnityEngine;

public static class FlurryIntegration {
	public static void logEvent(string name, params string[] keysAndValues) {
		Debug.Log("Analytics event " + name + ": " + string.Join(", ", keysAndValues));
	}
}
