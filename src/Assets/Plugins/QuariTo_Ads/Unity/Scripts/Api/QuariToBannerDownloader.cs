/*
 * Requests banner data, then takes its image from the cache by key, or downloads it and caches it.
 * The callback always receives a BannerObject, which is marked initialised and given data and a
 * centred sprite only when an image was obtained.
 */
using System;
using UnityEngine;

namespace PelteTra.Unity.Api {
	// Загрузка баннера с сервера: картинка берётся из кэша, а если её там нет - скачивается и кэшируется
	public static class QuariToBannerDownloader {
		public static void Load(Action<BannerObject> callback) {
			QuariToServer.RequestBanner((BBObject data) => {
				BannerObject banner = new BannerObject(null);
				Texture2D image = data != null ? LoadImage(data) : null;
				if (image != null) {
					banner.data = data;
					banner.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
					banner.isInit = true;
				}
				callback(banner);
			});
		}

		private static Texture2D LoadImage(BBObject data) {
			// If a cache entry's image fails to load, the code falls through to a fresh download.
			if (QuariToImageCache.GetCache(data.key) != null) {
				Texture2D cached = QuariToImageCache.LoadCachedImage(data.key);
				if (cached != null) {
					return cached;
				}
			}

			byte[] bytes = QuariToServer.DownloadImage(data);
			// LoadImage replaces the 2x2 size with the decoded image's size. Bytes that are null
			// or cannot be decoded give null, and nothing is cached.
			Texture2D image = new Texture2D(2, 2);
			if (bytes == null || !image.LoadImage(bytes)) {
				return null;
			}
			QuariToImageCache.SaveCachedImage(data.key, image);
			return image;
		}
	}
}
