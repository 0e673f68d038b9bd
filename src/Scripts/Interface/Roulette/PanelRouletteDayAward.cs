/*
 * One milestone marker on the roulette daily bar. It shows the required count and picks a sprite
 * from the current progress and a taken flag kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteDayAward : MonoBehaviour
    {
        private Currency currency;

        public PanelRouletteDayAwardInfo info;

        public Text textCount;
        public Image imgIcon;
        public Image imgShine;

        public Sprite spCantTake;
        public Sprite spCanTake;
        public Sprite spTaked;

        [HideInInspector]
        public RouletteAwardsDaily day;
        [HideInInspector]
        public int count;

        private int id;


        [HideInInspector]
        public bool isTaked
        {
            // The key joins the currency and day.count, so the flag survives restarts and is
            // shared by any marker with the same currency and count. day must be set before the
            // flag is read.
            get { return PlayerPrefsX.GetBool("RouletteCountDayisTaked" + currency.ToString() + day.count, false); }
            set
            {
                PlayerPrefsX.SetBool("RouletteCountDayisTaked" + currency.ToString() + day.count, value);
                // Saving at once writes the flag to disk immediately.
                PlayerPrefs.Save();
            }
        }

        public void Set(Currency currency, RouletteAwardsDaily day, int id)
        {
            this.id = id;
            this.day = day;
            this.currency = currency;
            textCount.text = day.count.ToString();
        }

        public void UpdateCount(int count)
        {
            this.count = count;
            UpdateSprite();
        }

        public void UpdateSprite()
        {
            Sprite spriite = null;

            // With day.count 10: count 9 shows the locked sprite, 10 untaken shows the take sprite
            // with shine, and 10 taken shows the taken sprite.
            if (count >= day.count)
            {
                if (isTaked)
                {
                    imgShine.enabled = false;
                    spriite = spTaked;
                }
                else
                {
                    imgShine.enabled = true;
                    spriite = spCanTake;
                }
            }
            else
            {
                imgShine.enabled = false;
                spriite = spCantTake;
            }

            imgIcon.sprite = spriite;
        }

        public void ShowAwardInfo()
        {
            info.Show(this);
        }
    }
}
