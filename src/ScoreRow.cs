using UnityEngine;
using UnityEngine.UI;

public class ScoreRow : MonoBehaviour {
	
	public Text positionText;
	public Text timeText;
	
	public void setup(int position, float time) {
		positionText.text = position.ToString();
		timeText.text = UIManager.formatTime(time);
	}
}
