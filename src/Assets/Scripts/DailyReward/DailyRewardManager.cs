/*
 * Runs a seven-day reward cycle kept in PlayerPrefs. rewardTime is the UTC second when the next
 * reward may show, and rewardDay is the 1-based day to award, with 0 meaning not started. Show
 * requires network time. Its first call only schedules the first reward FIRST_REWARD seconds
 * ahead. Later calls fill the slots, pick the current day's reward, schedule the next one and
 * advance the day, and TakeReward pays and ticks the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : MonoBehaviour
{
    private const int FIRST_REWARD_TEST = 5;
    private const int NEXT_REWARD_TEST = 5;
    
    private const int FIRST_REWARD_BUILD = 3600;
    private const int NEXT_REWARD_BUILD = 86400;


    /// <summary>
    /// Build delays are one hour and one day. Init swaps both to 5 seconds when the DAILY_REWARD
    /// test flag is set.
    /// </summary>
    private int FIRST_REWARD = FIRST_REWARD_BUILD;
    private int NEXT_REWARD = NEXT_REWARD_BUILD;
    public bool isTest;
    public GameObject Content;
    public GameObject NotConnection;
    public Button CollectButton;

    public PanelDailyRewardSlot[] slots;

    private long rewardTime
    {
        get{return PlayerPrefsX.GetLong("NextPushTime", 0);}
        set{PlayerPrefsX.SetLong("NextPushTime", value);PlayerPrefs.Save();}
    }
    private int rewardDay
    {
        get { return PlayerPrefs.GetInt("RewardTime", 0); }
        set { PlayerPrefs.SetInt("RewardTime", value); PlayerPrefs.Save(); }
    }

    private DailyRewardTemplate currentReward;

    public void Init()
    {
        FIRST_REWARD = ParseObjects.instance.isTest.DAILY_REWARD ? FIRST_REWARD_TEST : FIRST_REWARD_BUILD;
        NEXT_REWARD = ParseObjects.instance.isTest.DAILY_REWARD ? NEXT_REWARD_TEST : NEXT_REWARD_BUILD;

        // Without network time nothing is scheduled, and outside iOS the panel opens on its
        // no-connection view.
        if (MyNetworkTime.Instance.isNetworkTime == false)
        {
            if (BuildSettings.Market != TargetMarket.IOS)
            {
                NotConnection.SetActive(true);
                gameObject.SetActive(true);
            }
            return;
        }
        if (isTest)
        {
            // Test mode polls Show once per second, starting after one second.
            InvokeRepeating("Show", 1, 1);
        }
    }

    public void Show()
    {
        long time = MyNetworkTime.Instance.GetTimeUTCSecond();
        if (!MyNetworkTime.Instance.isNetworkTime || time < rewardTime)
        {
            if (!gameObject.activeSelf)
            {
                Hide();
            }
            return;
        }

        // Missing a whole extra interval restarts the streak. For example, with rewardTime 1000
        // and NEXT_REWARD 86400, showing at 87400 or later resets to day 1.
        if (rewardDay != 0 && time >= rewardTime + NEXT_REWARD)
        {
            rewardDay = 1;
        }

        if (rewardDay == 0)
        {
            rewardTime = time + FIRST_REWARD;
            rewardDay = 1;
            Hide();
            return;
        }


        // Slot i gets template i, so Templates needs at least as many entries as there are slots.
        for (int i = 0; i < slots.Length; i++)
        {
            DailyRewardTemplate reward = ParseObjects.instance.dailyReward.Templates[i];
            slots[i].Set(i, rewardDay, reward);
        }

        currentReward = ParseObjects.instance.dailyReward.Templates[rewardDay - 1];
        rewardTime = time + NEXT_REWARD;
        // Days run 1 to 7 and then wrap, so after day 7 is shown the stored day is 1.
        rewardDay = rewardDay < 7 ? rewardDay + 1 : 1;
        CollectButton.interactable = true;

        Content.SetActive(true);
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        ParseObjects.instance.ClearDailyReward();
        gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }
    public void TakeReward()
    {
        CollectButton.interactable = false;

        // Show has already advanced rewardDay, so the collected slot is rewardDay − 2. For
        // example, showing day 3 stores 4 and gives slot 2, while after day 7 the stored 1 gives
        // −1, which wraps to slot 6.
        int checkDay = (rewardDay) - 2;
        if (checkDay < 0)
            checkDay = checkDay + 7;
        slots[checkDay].SetCheckmark();
        Balance.Add((BalanceCurrency)currentReward.currency, currentReward.amount);
        Hide();
    }

}
