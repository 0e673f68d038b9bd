using System;
using UnityEngine;

// Загрузка картинок из Resources
public static class MyLoad
{
    public static Sprite sprite(string path, bool logMissing = true)
    {
        Sprite result = Resources.Load<Sprite>(path);
        if (result == null && logMissing)
        {
            Debug.LogWarning("Sprite not found: " + path);
        }
        return result;
    }

    // Иконка предмета, валюты и т.п. из папки icon
    public static Sprite GetIcon(string name, bool logMissing = true)
    {
        return sprite("icon/" + name, logMissing);
    }

    // Валюта (Currency и другие перечисления валют) - по имени значения
    public static Sprite GetIcon(Enum currency)
    {
        return GetIcon(currency.ToString());
    }
}
