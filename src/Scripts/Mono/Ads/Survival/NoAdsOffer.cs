/*
 * Runs a repeating countdown before an interstitial ad. After TIMER seconds, with ads on and an
 * interstitial ready, the panel counts down from TIMER_SHOW once a second, shows the ad at zero
 * and starts over; otherwise it checks again every second. A purchase that turns ads off cancels
 * the cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Interface.Game.Offer;

public class NoAdsOffer : MonoBehaviour
{
    public GameObject panel;
    public Text textTimer;
    private float TIMER = 10;
    private float TIMER_SHOW = 9;

    private float time;

    void Awake()
    {
        Events.instance.AddListener<EventBuyItemEnd>(BuyItemListener);
        // Both timings come from loaded default values and replace the field initializers.
        TIMER = ParseObjects.instance.defaultValue.ADS_TIMER;
        TIMER_SHOW = ParseObjects.instance.defaultValue.ADS_TIMER_SHOW;

        TimerEnd();
    }

    void OnDestroy()
    {
        Events.instance.RemoveListener<EventBuyItemEnd>(BuyItemListener);
    }

    private void BuyItemListener(EventBuyItemEnd arg)
    {
        if (!Balance.showAds)
        {
            CancelInvoke("TimerStart");
            CancelInvoke("TimerWait");
            CancelInvoke("TimerEnd");
            panel.SetActive(false);
        }
    }

	public void BtnNoAdsClick()
	{
        CanvasSwitcher.SwitchOnCanvas(SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(), () =>
           SceneOffer.Instance.PanelOffer.Show("noads"));
    }

    private void TimerStart()
    {
        panel.SetActive(true);

        time = TIMER_SHOW;
        UpdateTextTimer();

        Invoke("TimerWait", 1);
    }

    private void TimerWait()
    {
        time -= 1;
        UpdateTextTimer();

        // With TIMER_SHOW 9 the panel shows 9, then one less each second, reaching 0 nine seconds
        // after opening.
        if (time <= 0)
        {
            MyAppodeal.showInterstitial("No Ads Offer");
            TimerEnd();
        }
        else
        {
            Invoke("TimerWait", 1);
        }
    }

    private void TimerEnd()
    {
        if (Balance.showAds && MyAppodeal.statusInterstitial())
        {
            Invoke("TimerStart", TIMER);
        }
        else
        {
            Invoke("TimerEnd", 1);
        }

        // The panel hides in every branch, also when TimerWait ends the countdown.
        panel.SetActive(false);
    }

    private void UpdateTextTimer()
    {
        textTimer.text = string.Format(Localization.GetText("#AdStartedIn") + " {0}", time);
    }
}
