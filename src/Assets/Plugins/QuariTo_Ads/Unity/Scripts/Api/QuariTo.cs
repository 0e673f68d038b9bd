using UnityEngine;
using PelteTra.Unity.Api;

public class QuariTo : MonoBehaviour{
	public bool isDebug;

	public string apiKey;
	
	public void Awake() {
		DontDestroyOnLoad(gameObject);
        Initialize(new QuariToInitSettings{isDebug = this.isDebug, apiKey = this.apiKey});

		// Every 5 seconds, starting 5 seconds after Awake, reloads the banner cache if it holds no
		// loaded banner.
		InvokeRepeating("CheckToReloadCach",5,5);
	}

	private static void Initialize(QuariToInitSettings settings) {
		QuariToSettings.SetSettings(settings);
		QuariToBannerCache.Load();
	}

	private void CheckToReloadCach() {
		if (!QuariToBannerCache.HasCache()) {
			QuariToBannerCache.Load();
		}
	}
	
	
	
	/**
	 * Show cached banner
	 */
	public static BannerObject Show() {
		return QuariToBannerCache.Show();
	}

	/**
	 * Try to load new banner to cache
	 * 
	 * Before use show method, first go to cache, and check if has cache
	 * If cache is empty, you can use Load method
	 * Load banner to cache
	 */
	public static BannerObject Load() {
		return QuariToBannerCache.Load();
	}

	/**
	 * Load and show ads
	 */
	public static BannerObject LoadAndShowAds() {
		// Show runs only after the load callback reports success, so a failed load shows nothing.
		return Load().OnLoad((bool isLoad) => {
			if (isLoad) {
				Show();
			}
		});
	} 

	/**
	 * Hide banner
	 * Hide too when show banner
	 */
	public static void Hide() {
		QuariToBannerCache.Hide();
	}
}
