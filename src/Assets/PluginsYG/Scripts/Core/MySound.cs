/*
 * Plays sound effects through the AudioSource on the same object and keeps every awakened instance
 * in the static sounds list, so global volume changes, stop, pause and resume can act on all of
 * them at once. Each instance holds a clip list in multipleSounds, and play uses its last entry.
 * The clip setter swaps that last entry, so setting clip and then calling play plays the new clip.
 * pauseAll records the sources it pauses in soundsResume, and resumeAll replays them and then
 * empties that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MySound : MonoBehaviour
{
    public bool is2DSound = true;
    private AudioSource _audio;
    [Range(0.0f, 1.0f)]
    public float localVolume = 1.0f;
    public bool isGuiSound = false;
    public bool renameAsClipName;
    /// <summary>
    /// Registry filled in Awake and emptied in OnDestroy, so the volume setter and the static stop
    /// and pause methods never reach destroyed instances through it.
    /// </summary>
    public static List<MySound> sounds;
    public static List<MySound> soundsResume;
    public List<AudioClip> multipleSounds;
    private static float _volume;
    /// <summary>
    /// Setting this pushes the product into every registered source: with volume 0.5 and
    /// localVolume 0.8, the source gets 0.4.
    /// </summary>
    public static float volume
    {
        get
        {
            return _volume;
        }
        set
        {
            _volume = value;
            if (sounds != null)
                foreach (MySound sound in sounds)
                    sound.audio.volume = _volume * sound.localVolume;
        }
    }
    public float pitch {
		get { return audio.pitch; }
		set { audio.pitch = value; }
	}
	public AudioClip clip {
		get { return audio.clip; }
		// Replaces the last list entry instead of adding one, so the list does not grow each time
		// the clip is set.
		set {
			audio.clip = value;
			if (multipleSounds.Count > 0)
				multipleSounds[multipleSounds.Count - 1] = audio.clip;
			else
				multipleSounds.Add(audio.clip);
		}
	}
	public bool loop {
		get { return audio.loop; }
		set { audio.loop = value; }
	}
	
	public AudioSource audio {
		get {
			if (_audio == null) {
				_audio = GetComponent<AudioSource> ();
			}
			return _audio;
		}
	}

	void Awake () {
        if(sounds == null){
            sounds = new List<MySound>();
        }
        if (soundsResume == null) {
            soundsResume = new List<MySound>();
        }
        // Each Awake reloads the global volume from MyGameManager, which also re-applies it to
        // every sound already registered.
        volume = MyGameManager.soundVolume;
        audio.volume = _volume * localVolume;
        if (!sounds.Contains(this)) {
            sounds.Add(this);
        }
		if (is2DSound) {
			gameObject.GetComponent<AudioSource> ().spatialBlend = 0f;
		}
        // The clip set in the inspector is appended only when absent, so it normally becomes the
        // last entry, which play uses.
        if (audio.clip != null && !multipleSounds.Contains(audio.clip)) {
            multipleSounds.Add(audio.clip);
        }
        if(renameAsClipName && audio.clip != null) {
			name = audio.clip.name;
		}
	}
	public void play(float delay = 0.0f)
    {
        if(!gameObject.activeSelf) {
            return;
        }
        playArray(multipleSounds.Count - 1, delay);
        return;
    }
    public void playArray(int index, float delay = 0.0f)
    {
        audio.volume = _volume * localVolume;
        // An out-of-range index falls back to the last clip: with 3 clips, index 5 or -1 both
        // become 2.
        if(index < 0 || index > multipleSounds.Count - 1) {
            index = multipleSounds.Count - 1;
        }
        audio.clip = multipleSounds[index];
        // A delayed play always uses PlayDelayed, even for GUI sounds. Without a delay, GUI sounds
        // use PlayOneShot, which can overlap earlier shots, while other sounds use Play, which
        // restarts the source.
        if(delay > 0) {
            audio.PlayDelayed(delay);
        }else if (!isGuiSound) {
            audio.Play();
        }
        else {
            audio.PlayOneShot(audio.clip);
        }
    }
    public void playRandom(float delay = 0.0f)
    {
        if(!gameObject.activeSelf) {
            return;
        }
        if(multipleSounds.Count <= 0) {
            return;
        }
        // The int overload of Random.Range excludes its upper bound, so the index falls in
        // 0..Count-1.
        playArray(UnityEngine.Random.Range(0, multipleSounds.Count), delay);
    }
    
    public void stop()
    {
        audio.Stop ();
    }
    public void pause()
    {
        audio.Pause();
    }
    public bool isPlaying {
        get {
            return audio.isPlaying;
        }
    }
    public static void stop(string name)
    {
        if (sounds == null) {
            return;
        }
        foreach (MySound sound in sounds)
        {
            // Stops only the first sound whose object name matches.
            if(sound.gameObject.name == name) {
                sound.audio.Stop();
                return;
            }
        }
    }
	public static void stopAll()
    {
        if (sounds == null) {
            return;
        }
        foreach (MySound sound in sounds)
        {
            sound.audio.Stop();
        }
    }
    public static void pauseAll(List<MySound> ignoreSounds = null) {
        if (sounds == null) {
            return;
        }
        foreach (MySound sound in sounds) {
            if(ignoreSounds != null && ignoreSounds.Contains(sound)){
                continue;
            }
            // GUI sounds keep playing. Only sources that are playing are paused and queued for
            // resumeAll.
            if (sound.audio.isPlaying && !sound.isGuiSound) {
                sound.audio.Pause();
                soundsResume.Add(sound);
            }
        }
    }
	public static void resumeAll() {
		if(soundsResume == null)
			return;
		foreach (MySound sound in soundsResume) {
            // Destroyed instances compare equal to null in Unity, so they are skipped.
            if(sound != null) {
                sound.audio.volume = volume * sound.localVolume;
                // Replays through play, which returns early for inactive objects and uses the last
                // clip in multipleSounds.
                sound.play(0.0f);
            }
		}
		soundsResume.Clear ();
	}

    private void OnDestroy() {
        if(sounds != null)
            sounds.Remove(this);
    }

    public static void clearResumeList() {
        soundsResume.Clear();
    }
}
