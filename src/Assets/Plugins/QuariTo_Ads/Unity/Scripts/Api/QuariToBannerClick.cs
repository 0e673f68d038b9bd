/*
 * Registers a banner click with the server and opens the banner's link only when the server
 * confirms the click. The callback runs once either way, with an error text when the banner is not
 * loaded or the click is not registered.
 */
using System;
using UnityEngine;

namespace PelteTra.Unity.Api {
	// Клик по баннеру: сервер засчитывает клик, затем открывается страница рекламируемого приложения
	public static class QuariToBannerClick {
		public static void ClickBanner(BannerObject banner, QuariToBannerClickInfo clickInfo, Action<QuariToBannerClickRequestData> callback) {
			// A banner that is not loaded never reaches the server.
			if (!banner.isInit || banner.data == null) {
				callback(new QuariToBannerClickRequestData("banner is not loaded"));
				return;
			}

			QuariToServer.RegisterClick(banner.token, clickInfo.time, clickInfo.clickPosX, clickInfo.clickPosY, (bool success) => {
				if (success) {
					Application.OpenURL(banner.data.link);
				}
				callback(success ? new QuariToBannerClickRequestData(true) : new QuariToBannerClickRequestData("click is not registered"));
			});
		}
	}
}
