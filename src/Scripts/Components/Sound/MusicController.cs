/*
 * Plays time-of-day music from the sky cycle hour. A check each second plays every timed interval
 * whose hour window holds the current hour, and each interval spaces its replays by clip length
 * plus a delay. Switching to battle plays background groups of that type within their hour window
 * and fades out the rest, reverting to default five seconds after the last battle call.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class MusicEnterval
{
	public MyMusic clip;
	public float start;
	public float end;
	public float daley;

	private float nextStartTime;

	/// <summary>
	/// Length of the hour window, wrapping past midnight: start 22 and end 4 give -18 + 24 = 6
	/// hours.
	/// </summary>
	public float duration
	{
		get
		{
			float duration = end - start;

			if (duration < 0f)
			{
				duration += 24f;
			}

			return duration;
		}
	}

	public void Play()
	{
		float time = Time.time;
		// This runs every second while in the window, so the gate prevents overlap: at time 10
		// with a 120-second clip and daley 30, the next play can start at 160.
		if (nextStartTime > time)
		{
			return;
		}

		clip.play();
		float clipDuretion = clip.audio.clip.length;
		nextStartTime = time + clipDuretion + daley;
	}
}

[System.Serializable]
public class BackMusic
{
	public BackMusicType musicType;
	public float start;
	public float end;

	public List<MyMusic> clips;

	private bool isPlaying;
	private int selectTrack;

	public void SetType(BackMusicType type)
	{
		if (musicType == type)
		{
			Play();
		}
		else
		{
			Stop();
		}
	}

	public void Play()
	{
		if (isPlaying)
		{
			return;
		}

		if (TOD_Sky.Instance != null && !MusicController.inTime(TOD_Sky.Instance.Cycle.Hour, start, end))
		{
			Stop();
			return;
		}

		isPlaying = true;
		selectTrack = Random.Range(0, clips.Count);
		var mus = clips[selectTrack];
		// Killing tweens drops a fade-out still running from Stop, so its completion callback does
		// not stop the track just started.
		mus.audio.DOKill();
		mus.play();
		mus.audio.DOFade(MyMusic.volume * mus.localVolume, 1f);
	}

	public void Stop()
	{
		if (!isPlaying)
		{
			return;
		}

		isPlaying = false;
		var mus = clips[selectTrack];
		mus.audio.DOFade(0f, 1f).OnComplete(() =>
			mus.stop());
	}
}

public class MusicController : MonoBehaviour
{
	private static MusicController _instance;
	public static MusicController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<MusicController>();
			}
			return _instance;
		}
	}

	public List<MusicEnterval> musics;
	public List<BackMusic> backMusic;

	void Start()
	{
		InvokeRepeating("CheckTime", 1f, 1f);
	}

	void CheckTime()
	{
		if (!SceneIsland.instance.CurrentScene.useWeather || TOD_Sky.Instance == null)
		{
			return;
		}

		var time = TOD_Sky.Instance.Cycle.Hour;
		foreach (var mus in musics)
		{
			if (inTime(time, mus.start, mus.end))
			{
				mus.Play();
			}
		}
	}

	public void SetMusicTypeBATTLE()
	{
		SetMusicType(BackMusicType.BATTLE);

		CancelInvoke("SetMusicTypeDEFAULT");
		Invoke("SetMusicTypeDEFAULT", 5f);
	}

	void SetMusicTypeDEFAULT()
	{
		SetMusicType(BackMusicType.DEFAULT);
	}

	void SetMusicType(BackMusicType type)
	{
		foreach (var mus in backMusic)
		{ 
			mus.SetType(type);
		}
	}

	/// <summary>
	/// Windows may cross midnight: with start 22 and end 4, hours 23 and 2 are inside and hour 12
	/// is not; both ends are inclusive.
	/// </summary>
	public static bool inTime(float time, float timeStart, float timeEnd)
	{
		if (timeStart <= timeEnd)
		{
			return time >= timeStart && time <= timeEnd;
		}
		else
		{
			return time >= timeStart || time <= timeEnd;
		}
	}
}
