using UnityEngine;
using UnityEngine.UI;

public class TimeTrialComponent : MonoBehaviour {
	
	public Text timeText;
	
	public void setTime(float time) {
		timeText.text = UIManager.formatTime(time);
	}
}
