/*
 * Shows how a scene script uses the ad API. Each public method starts a QuariTo load or show call
 * and chains logging handlers onto the returned BannerObject, so load, show, click and close
 * results reach the Unity console.
 */
using PelteTra.Unity.Api;
using UnityEngine;
using UnityEngine.UI;

public class QuariToExample: MonoBehaviour{
	public void LoadAds() {
		QuariTo.Load()
			.OnLoad(onBannerLoad);
	}

	public void ShowAds() {
		QuariTo.Show()
			.OnShow(onBannerShown)
			.OnClick(onBannerClicked)
			.OnClose(onBannerClosed);
	}

	public void LoadAndShowAds() {
		QuariTo.LoadAndShowAds()
			.OnShow(onBannerShown)
			.OnClick(onBannerClicked)
			.OnClose(onBannerClosed);
	}

	private void onBannerLoad(bool isLoad){
		Debug.Log("Banner load: " + isLoad);
	}

	private void onBannerShown(bool isShow) {
		Debug.Log("Banner show: " + isShow);
	}

	private void onBannerClicked() {
		Debug.Log("Banner clicked");
	}

	private void onBannerClosed() {
		Debug.Log("Banner closed");
	}
}
