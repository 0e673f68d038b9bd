/*
 * Binds the sound and music sliders and the quality toggles to the stored settings, writing each
 * change to PlayerPrefs and saving it at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Settings
{
    // Вкладка настроек: громкость звуков и музыки, уровень качества графики (хранятся в MyGameManager);
    // качество применяется при следующей загрузке региона
    public class PanelSettings : MonoBehaviour
    {
        public Slider sliderSound;
        public Slider sliderMusic;
        // Переключатели качества: индекс переключателя - уровень качества
        public Toggle[] toggleQuality = new Toggle[0];

        public void Init()
        {
            // Values are set before the listeners are added, so loading them does not call the
            // setters and save again.
            sliderSound.value = MyGameManager.soundVolume;
            sliderMusic.value = MyGameManager.musicVolume;
            sliderSound.onValueChanged.AddListener(SetSoundVolume);
            sliderMusic.onValueChanged.AddListener(SetMusicVolume);

            for (int i = 0; i < toggleQuality.Length; i++)
            {
                // A copy is made for each iteration, because the lambdas would otherwise all see
                // the loop variable's final value.
                int level = i;
                toggleQuality[i].isOn = level == MyGameManager.qualityLevel;
                toggleQuality[i].onValueChanged.AddListener(isOn =>
                {
                    // Toggles report both on and off; only the one turned on sets the level, so
                    // one switch does not store the level twice.
                    if (isOn)
                    {
                        SetQuality(level);
                    }
                });
            }
        }

        public void SetSoundVolume(float value)
        {
            MyGameManager.soundVolume = value;
            // Updates both the stored value and the live volume, so the change is heard
            // immediately.
            MySound.volume = value;
            PlayerPrefs.Save();
        }

        public void SetMusicVolume(float value)
        {
            MyGameManager.musicVolume = value;
            MyMusic.volume = value;
            PlayerPrefs.Save();
        }

        public void SetQuality(int level)
        {
            MyGameManager.qualityLevel = level;
            PlayerPrefs.Save();
        }
    }
}
