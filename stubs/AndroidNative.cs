// Stands in for the Android native plug-in (dialogs, the store page, the share intent): there is no
// device here, so each logs what the device would show or open.
using UnityEngine;

public static class AndroidNativeUtility {
	public static void OpenAppRatingPage(string url) {
		Debug.Log("Android: open rating page " + url);
	}
}

public static class AndroidMessage {
	public static void Create(string title, string message) {
		Debug.Log("Android message: " + title + ": " + message);
	}
}

public static class AN_PoupsProxy {
	public static void showMessage(string title, string message) {
		Debug.Log("Android popup: " + title + ": " + message);
	}
}

public static class AndroidSocialGate {
	public static void StartShareIntent(string caption, string message, string filter) {
		Debug.Log("Android share (" + filter + "): " + caption + " " + message);
	}
}
