using UnityEngine;

public class StagePanel : MonoBehaviour {
	
	public GameObject restartProgressButton;
	public GameObject restartProgressComponent;
}
