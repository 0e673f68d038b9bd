/*
 * Daily progress bar for the roulette. Set stores the currency, award table and target count.
 * UpdateData then fills the slider and refreshes one marker per daily award, creating markers on
 * first use.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRouletteDay : MonoBehaviour
    {
        public Slider slider;
        public RectTransform sliderTransform;
        public GameObject dayAwardTemplate;



        private Currency currency;
        private RouletteAwardsTemplate award;
        private int maxCount;

        private List<PanelRouletteDayAward> childObject = new List<PanelRouletteDayAward>();

        public void Set(Currency currency, RouletteAwardsTemplate award, int maxCount)
        {
            this.currency = currency;
            this.award = award;
            this.maxCount = maxCount;
        }

        public void UpdateData(int count)
        {
            // Skips all work until Set has supplied daily awards and a nonzero maxCount, which
            // also prevents division by zero.
            if (award == null || award.daily == null || maxCount == 0)
            {
                return;
            }

            // For example, a count of 15 out of 30 gives 0.5.
            slider.value = (float)count / (float)maxCount;

            for (int i = 0; i < award.daily.Length; i++)
            {
                var child = GetChild(i);
                child.UpdateCount(count);
            }
        }

        public void ResetIsTake()
        {
            for (int i = 0; i < award.daily.Length; i++)
            {
                var child = GetChild(i);
                child.isTaked = false;
            }

        }

        PanelRouletteDayAward GetChild(int i)
        {
            // Creates any missing markers up to index i. Markers are built once, and later calls
            // reuse them with the position and data from their creation.
            while (i >= childObject.Count)
            {
                var obj = Instantiate(dayAwardTemplate);
                var rect = obj.GetComponent<RectTransform>();

                obj.SetActive(true);

                obj.name = "Item_" + i;

                rect.SetParent(sliderTransform);
                obj.transform.localScale = Vector3.one;

                var day = award.daily[i];

                float sliderItem = (float)day.count / (float)maxCount;
                // Places the marker at its share of the slider width: a day count of 10 out of 30
                // on a 600-wide slider gives x = 200.
                rect.anchoredPosition = new Vector2(sliderTransform.sizeDelta.x * sliderItem, 0);


                var child = obj.GetComponent<PanelRouletteDayAward>();
                child.Set(currency, day, i + 1);
                childObject.Add(child);

                obj.SetActive(true);
            }
            return childObject[i];
        }
    }
}
