/*
 * Game settings are read and written straight through PlayerPrefs, each with a default used when
 * the key is absent. The setters only store the value; callers such as the settings panel call
 * PlayerPrefs.Save to flush it.
 */
using UnityEngine;

// Настройки игры, хранятся в PlayerPrefs
public static class MyGameManager
{
    /// <summary>
    /// Camera distance range and sky limit; the cameraDistance setter does not clamp to them.
    /// </summary>
    public const int MinCameraDistance = 100;
    public const int MaxCameraDistance = 600;
    public const float MaxCameraSKY = 1000f;

    public static int qualityLevel
    {
        // Returns level 2 until the player picks another.
        get { return PlayerPrefs.GetInt("QualityLevel", 2); }
        set { PlayerPrefs.SetInt("QualityLevel", value); }
    }

    public static int cameraDistance
    {
        get { return PlayerPrefs.GetInt("CameraDistance", 300); }
        set { PlayerPrefs.SetInt("CameraDistance", value); }
    }

    public static bool fog
    {
        // Stored as 0 or 1 through PlayerPrefsX.
        get { return PlayerPrefsX.GetBool("Fog", true); }
        set { PlayerPrefsX.SetBool("Fog", value); }
    }

    public static bool autoTarget
    {
        get { return PlayerPrefsX.GetBool("AutoTarget", true); }
        set { PlayerPrefsX.SetBool("AutoTarget", value); }
    }

    public static float musicVolume
    {
        // Both volumes default to 1, which is full volume.
        get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
        set { PlayerPrefs.SetFloat("MusicVolume", value); }
    }

    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
        set { PlayerPrefs.SetFloat("SoundVolume", value); }
    }

    // -1 - игрок ещё не оценил игру
    public static int rateUs
    {
        get { return PlayerPrefs.GetInt("RateUs", -1); }
        set { PlayerPrefs.SetInt("RateUs", value); }
    }

    public static bool firstLaunchBegin
    {
        // Both first-launch flags read true until they are set to false.
        get { return PlayerPrefsX.GetBool("FirstLaunchBegin", true); }
        set { PlayerPrefsX.SetBool("FirstLaunchBegin", value); }
    }

    public static bool firstLaunchComplete
    {
        get { return PlayerPrefsX.GetBool("FirstLaunchComplete", true); }
        set { PlayerPrefsX.SetBool("FirstLaunchComplete", value); }
    }
}
