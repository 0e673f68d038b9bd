/*
 * Fills one day of the reward strip: a localized 1-based "Day N" label, the amount, the currency
 * icon, a checkmark for earlier days and a marker on the current day.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelDailyRewardSlot : MonoBehaviour
{
    public Image itemIcon;
    public Text textCount;
    public Text textDayNumber;
    public GameObject Checkmark;
    public GameObject CurrentDay;

    public void Set(int day, int rewardDay, DailyRewardTemplate reward)
    {
        textDayNumber.text = Localization.GetText("#Day") + " " + (day + 1);

        // With rewardDay 3, slots 0 and 1 are checked and slot 2 is marked current.
        Checkmark.SetActive(day < rewardDay - 1);
        CurrentDay.SetActive(day == rewardDay - 1);
        textCount.text = reward.amount.ToString();
        itemIcon.sprite = MyLoad.GetIcon((BalanceCurrency)reward.currency);
    }

    public void SetCheckmark()
    {
        Checkmark.SetActive(true);
    }
}
