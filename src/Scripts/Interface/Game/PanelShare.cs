/*
 * Panel of buttons that open the game's social pages through MyOpenURL; Init hides it, and Show or
 * Hide toggles it.
 */
using UnityEngine;

// Панель «Поделиться»: страницы игры в соцсетях
public class PanelShare : MonoBehaviour
{
    public void Init()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void BtnVKontakteClick()
    {
        MyOpenURL.OpenUrlVKontakte();
    }

    public void BtnFacebookClick()
    {
        MyOpenURL.OpenUrlFacebook();
    }

    public void BtnYoutubeClick()
    {
        MyOpenURL.OpenUrlYoutube();
    }
}
