/*
 * Plays music tracks and registers each instance in a static Hashtable keyed by the GameObject
 * name at Awake. Only the first object with a given name is registered, and the volume setter and
 * the static stop and pause methods act only on registered tracks. pauseAll queues the tracks it
 * pauses, and resumeAll plays them and then clears the queue. Purification drops the singleton,
 * the registry and the cached source, so the next Awake builds a fresh registry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MyMusic : MonoBehaviour
{
    private static MyMusic _instance;
    public static Hashtable musics;
    public static List<MyMusic> musicsResume;

    private AudioSource _audio;
    private static float _volume;
    [Range(0.0f, 1.0f)]
    public float localVolume = 1.0f;

    /// <summary>
    /// The first access looks up any MyMusic in the scene and caches it until Purification clears
    /// it.
    /// </summary>
    public static MyMusic instance { get {
            if (_instance == null) {
                _instance = FindObjectOfType<MyMusic>();
            }
            return _instance;
        } }

    public AudioSource audio {
		get {
			// Caches the source only when the component exists; otherwise this returns null and is
			// looked up again on the next access.
			if (_audio == null && GetComponent<AudioSource>())
				_audio = GetComponent<AudioSource>();
			return _audio;
		}
	}
    public static float volume {
        get {
            return _volume;
        }
        set {
            _volume = value;
            if (musics != null)
                foreach (MyMusic music in musics.Values)
                    music.audio.volume = _volume * music.localVolume;
        }
    }
    public AudioClip clip {
		get { return audio.clip; }
		set { audio.clip = value; }
	}

	void Awake () {
		audio.spatialBlend = 0.0f;
        if (musics == null) {
            musics = new Hashtable();
        }
        if (musicsResume == null) {
            musicsResume = new List<MyMusic>();
        }
        volume = MyGameManager.musicVolume;
        audio.volume = _volume * localVolume;
        // A later object with a name already registered is not added, so global volume changes and
        // the static methods skip it.
        if (!musics.ContainsKey(name)) {
            musics.Add(name, this);
        }else {
            return;
        }
	}

    void Start()
    {

	}
    public void play()
    {
        audio.Play();
    }
    public void stop()
    {
        audio.Stop();
    }
    public static void stop(string name) {
        if (musics == null) {
            return;
        }
        // The registry is keyed by name, but this compares the current GameObject names and stops
        // only the first match.
        foreach (MyMusic music in musics.Values) {
            if (music.gameObject.name == name) {
                music.audio.Stop();
                return;
            }
        }
    }
    public static void stopAll() {
        if (musics == null) {
            return;
        }
        foreach (MyMusic music in musics.Values) {
            music.audio.Stop();
        }
    }
    public static void pauseAll() {

        if (musics == null) {
            return;
        }

        foreach (MyMusic music in musics.Values) {
            if (music.audio.isPlaying)
            {
                music.audio.Pause();
                musicsResume.Add(music);
            }
        }
    }

    public static void resumeAll() {
        if (musicsResume == null)
            return;
        foreach (MyMusic music in musicsResume) {
            music.play();
        }
        musicsResume.Clear();
    }

    public static void clearResumeList() {
        musicsResume.Clear();
    }

    public void Purification()
    {
        _instance = null;
        // Setting musics to null lets the next Awake create a new registry.
        musics = null;
        musicsResume.Clear();
        _audio = null;
    }
}
