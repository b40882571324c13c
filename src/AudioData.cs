using UnityEngine;

using System;

[Serializable]
public class AudioData {
	public AudioClip clip;
	public bool shouldLoop;
	public bool shouldAutoDestroy;
}
