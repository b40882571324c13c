/*
 * Plays menu music from the start on the first loop, and once that play ends, clears the shared
 * first-loop flag and loops from 6.7 seconds; later visits start at that point directly.
 */
using UnityEngine;

public class MainMenuMusic : MonoBehaviour {
	
	private GlobalObject globalObject;
	
	private AudioSource audio;
	
	// Use this for initialization
	void Start () {
		globalObject = GameObject.FindObjectOfType<GlobalObject> ();
		
		audio = GetComponent<AudioSource> ();
		
		if (globalObject.isFirstLoop()) {
			audio.Play();
		} else {
			playShortMusic ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (globalObject.isFirstLoop() && !audio.isPlaying) {
			globalObject.setFirstLoop(false);
			playShortMusic ();	
		}
	}
	
	private void playShortMusic() {
		audio.time = 6.7f;
        audio.loop = true;
        audio.Play ();
	}
}
