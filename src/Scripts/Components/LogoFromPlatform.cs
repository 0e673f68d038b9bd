/*
 * Picks the logo sprite by BuildSettings.Market: Google Play and Amazon show logoAndroind, and iOS
 * shows logoIOS. Any other market leaves the Image unchanged. When a sprite is chosen, the field
 * for the unused one is set to null.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogoFromPlatform : MonoBehaviour
{
    public Image logo;
    public Sprite logoAndroind;
    public Sprite logoIOS;
    private void Start()
    {
        if (BuildSettings.Market == TargetMarket.GOOGLE_PLAY || 
            BuildSettings.Market == TargetMarket.AMAZON)
        {
            logo.sprite = logoAndroind;
            logoIOS = null;
            return;
        }

        if (BuildSettings.Market == TargetMarket.IOS)
        {
            logo.sprite = logoIOS;
            logoAndroind = null;
            return;
        }
    }
}
