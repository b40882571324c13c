/*
 * Plays sound effects by spawning copies of an audio prefab, with each effect's clip settings
 * looked up by type in an inspector-filled array. One-shot effects go through playSound, which
 * starts a coroutine that builds a fresh object and, when the data asks for it, destroys it after
 * a fixed delay. The four bike engine sounds are instead built once in Awake and reused through
 * the cached play, pause and query methods. Awake also stores a static instance for other scripts,
 * and whole-game pause works through the global audio listener.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
    public GameObject audioPrefab;
    /// <summary>
    /// Indexed by the integer value of SoundFXType, so entries must follow the enum's declaration
    /// order and cover every type that gets played.
    /// </summary>
    public AudioData[] audioData;

    public enum SoundFXType {
        BIKE_ACCELERATE,
        BIKE_DEACCELERATE,
        BIKE_TOP_SPEED,
        BIKE_IDLE,
        GRANNY_HAPPY_1,
        GRANNY_HAPPY_2,
        GRANNY_HAPPY_3,
        GRANNY_HAPPY_4,
        GRANNY_HAPPY_5,
        GRANNY_HAPPY_6,
        GRANNY_HAPPY_7,
        GRANNY_SPLAT_1,
        GRANNY_SPLAT_2,
        GRANNY_SPLAT_3,
        GRANNY_MAD_1,
        GRANNY_MAD_2,
        GRANNY_MAD_3,
        GRANNY_MAD_4,
        GRANNY_MAD_5,
        GRANNY_CRASH
    };

    /// <summary>
    /// Holds only the four bike sounds, at indices 0 to 3, which match BIKE_ACCELERATE through
    /// BIKE_IDLE; any other type indexes past its end.
    /// </summary>
    protected GameObject[] cachedSounds;

	// Use this for initialization
    private static SoundManager singleton;
	void Awake () {
        singleton = this;

        createCachedSounds();
	}

    public static SoundManager getSingleton () {
        return singleton;
    }
	
    public void playSound(SoundFXType type) {
        // The coroutine is started by name, so this string must stay equal to the method's name.
        StartCoroutine("playSoundImp", type);
    }
    public IEnumerator playSoundImp(SoundFXType type) {
        AudioData data = audioData[(int)type];

        GameObject obj = Instantiate(audioPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        obj.GetComponent<AudioSource>().clip = data.clip;
        obj.GetComponent<AudioSource>().loop = data.shouldLoop;
        obj.GetComponent<AudioSource>().playOnAwake = true;
        obj.GetComponent<AudioSource>().Play();
        
        if (data.shouldAutoDestroy) {
            // The delay is five seconds whatever the clip length, and objects without auto-destroy
            // stay in the scene with no reference kept to them.
            yield return new WaitForSeconds(5);
            Destroy(obj);
        }
    }

    protected GameObject createSound (SoundFXType type) {
        AudioData data = audioData[(int)type];

        GameObject obj = Instantiate(audioPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        obj.GetComponent<AudioSource>().clip = data.clip;
        obj.GetComponent<AudioSource>().loop = data.shouldLoop;
        return obj;
    }

    protected void createCachedSounds () {
        GameObject soundAccel = createSound(SoundFXType.BIKE_ACCELERATE);
        GameObject soundDecel = createSound(SoundFXType.BIKE_DEACCELERATE);
        GameObject soundTopSpeed = createSound(SoundFXType.BIKE_TOP_SPEED);
        GameObject soundBikeIdle = createSound(SoundFXType.BIKE_IDLE);
        soundTopSpeed.GetComponent<AudioSource>().volume = 0.66f;

        cachedSounds = new GameObject[4];
        cachedSounds[(int)SoundFXType.BIKE_ACCELERATE] = soundAccel;
        cachedSounds[(int)SoundFXType.BIKE_DEACCELERATE] = soundDecel;
        cachedSounds[(int)SoundFXType.BIKE_TOP_SPEED] = soundTopSpeed;        
        cachedSounds[(int)SoundFXType.BIKE_IDLE] = soundBikeIdle;
    }

    public void playCachedSound (SoundFXType type) {
        AudioSource src = cachedSounds[(int)type].GetComponent<AudioSource>();
        if (!src.isPlaying) {
            src.Play();
        }
    }

    public void pauseCachedSound (SoundFXType type) {
        cachedSounds[(int)type].GetComponent<AudioSource>().Pause();
    }

    public bool isPlayingCachedSound (SoundFXType type) {
        return cachedSounds[(int)type].GetComponent<AudioSource>().isPlaying;
    }

    public void pauseAllGameSounds () {
        AudioListener.pause = true;
    }

    public void resumeAllGameSounds () {
        AudioListener.pause = false;
    }

}
