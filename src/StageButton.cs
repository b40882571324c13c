using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's button on a stage panel; level is its level within the stage, 1 to 8.
/// </summary>
public class StageButton : MonoBehaviour {
	
	public int level;
	public StageType stageType;
	
	public Sprite activeSprite;
	public Sprite selectedSprite;
	public Sprite completedSprite;
	public Sprite uncompletedSprite;
	
	public void setupAsActive() {
		setup(activeSprite, true);
	}
	
	public void setupAsSelected() {
		setup(selectedSprite, true);
	}
	
	public void setupAsCompleted(bool selectable) {
		setup(completedSprite, selectable);
	}
	
	public void setupAsUncompleted() {
		setup(uncompletedSprite, false);
	}
	
	private void setup(Sprite sprite, bool interactable) {
		GetComponent<Image>().sprite = sprite;
		GetComponent<Button>().interactable = interactable;
	}
}
