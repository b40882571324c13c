using UnityEngine;

public class InGameGUIManager : MonoBehaviour {
	
	public GameObject stageCompletedPanel;
	
	private static InGameGUIManager singleton;
	
	void Awake() {
		singleton = this;
	}
	
	public static InGameGUIManager getSingleton() {
		return singleton;
	}
	
	public void onStageCompleted() {
		stageCompletedPanel.SetActive(true);
		stageCompletedPanel.GetComponent<UIStageCompleted>().showScores();
	}
}
