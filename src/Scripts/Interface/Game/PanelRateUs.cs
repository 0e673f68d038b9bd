/*
 * Rating dialog in which the player picks one of five stars, then Rate records the score, logs it,
 * and either opens the store review or shows a thanks panel. It opens on EventShowRateUs only
 * while MyGameManager.rateUs is -1. RateButtonClick sets that value to a rating from 1 to 5, so
 * the event does not show it again after a rating.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRateUs : MonoBehaviour
{
    public static bool RateUsDinoSaddle
    {
        get
        {
            // Stored through PlayerPrefsX, and every set is written to disk at once by
            // PlayerPrefs.Save.
            return PlayerPrefsX.GetBool("RateUsDinoSaddle", false);
        }
        set
        {
            PlayerPrefsX.SetBool("RateUsDinoSaddle", value);
            PlayerPrefs.Save();
        }
    }


    public string[] starsDescription;

    public GameObject[] stars;
    public GameObject ThanksPanel;
    public Button RateButton;

    private int count = 0;
    public Text StarsDescription;


    #region Листенеры
    public void Init()
    {
        Events.instance.AddListener<EventShowRateUs>(ShowRateUsListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventShowRateUs>(ShowRateUsListener);
    }


    private void ShowRateUsListener(EventShowRateUs arg)
    {
        if (MyGameManager.rateUs != -1)
        {
            return;
        }
        ShowPanel(true);
    }
    #endregion

    //ОБЩИЕ ДЛЯ ВСЕХ МАРКЕТОВ
    public void ShowPanel(bool useIOSReview)
    {
        gameObject.SetActive(true);

        // Resets to no selection; the Rate button stays disabled until a star is clicked.
        count = 0;
        for (int i = 0; i < 5; i++)
        {
            stars[i].SetActive(false);
        }
        StarsDescription.text = string.Empty;
        RateButton.interactable = false;

        MyAnalytics.RateUsViewed();
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }


    public void StarButtonClick(int star)
    {
        // star is zero-based: clicking index 2 lights stars 0, 1 and 2 and later records a rating
        // of 3. starsDescription needs an entry for every star index used.
        count = star;


        for (int i = 0; i < 5; i++)
        {
            stars[i].SetActive(i <= count);
        }

        StarsDescription.text = Localization.GetText(starsDescription[count]);
        RateButton.interactable = true;
    }

    public void RateButtonClick()
    {
        MyGameManager.rateUs = count + 1;
        MyAnalytics.RateUs(count + 1);

        // On iOS every rating goes to the store review.
        if (BuildSettings.Market == TargetMarket.IOS)
        {
            GoToMarket();

        }
        else
        {
            // Elsewhere, ratings 1 to 3 (count 0 to 2) get the thanks panel, and 4 or 5 go to the
            // store.
            if (count < 3)
            {
                ThanksPanel.SetActive(true);

            }
            else
            {
                GoToMarket();

            }
        }

    }

    public void ThanksButtonClick()
    {
        ThanksPanel.SetActive(false);
        HidePanel();
        MyAnalytics.RateUsClosed();
    }


    private void GoToMarket()
    {
        HidePanel();
        MyOpenURL.OpenUrlReview();
    }






}
