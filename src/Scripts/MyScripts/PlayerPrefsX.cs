/*
 * Stores bool and long values in PlayerPrefs, which itself has only int, float and string.
 */
using UnityEngine;

// Дополнительные типы для PlayerPrefs: bool и long
public static class PlayerPrefsX
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Any stored int other than 1 reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static long GetLong(string key, long defaultValue = 0)
    {
        long value;
        // A long is kept as text; a missing or unparseable value returns the default.
        return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : defaultValue;
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }
}
