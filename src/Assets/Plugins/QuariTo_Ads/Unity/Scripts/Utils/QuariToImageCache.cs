/*
 * Caches banner images on disk under the app's persistent data path. Each image is saved as a JPEG
 * named after its key in QuariTo/banners, and an XML index at QuariTo/data/cachedBanners.xml maps
 * keys to file paths. The index is read from disk on every lookup and rewritten on every save.
 * LoadFromPersistentData creates the folder and an empty index file on first use.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace PelteTra.Unity.Api {
	[XmlType("cached_banners_collection")]
	public class ImageCacheCollection
	{
		public static string PersistentPath {
			get {
				return UnityEngine.Application.persistentDataPath + "/QuariTo/data";
			}
		}

		
		public static string PersistentPathWithFileName {
			get {
				return PersistentPath + FILE_NAME;
			}
		}

		/// <summary>
		/// Starts with a slash because it is appended directly to PersistentPath.
		/// </summary>
		private const string FILE_NAME = "/cachedBanners.xml";
		
		[XmlArray("cached_banners")]
		public List<ImageCacheDataModel> CachedBanners;

		
		private static void CreateEmpty()
		{
			ImageCacheCollection offers = new ImageCacheCollection();
			offers.CachedBanners = new List<ImageCacheDataModel>();
			
			// All three serializers use the same root element name, so files written here or by
			// SaveToPersistentData deserialize in LoadFromPersistentData.
			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection),new XmlRootAttribute("cached_banners_collection"));
			TextWriter writer = new StreamWriter(PersistentPathWithFileName, false);
			serializer.Serialize(writer, offers);
			writer.Close();
		}

		public static ImageCacheCollection LoadFromPersistentData() {
			DirectoryInfo persistentInfo = new DirectoryInfo(PersistentPath);
			if (!persistentInfo.Exists) {
				persistentInfo.Create();
			}
			
			FileInfo fileInfo = new FileInfo(PersistentPathWithFileName);
			if (!fileInfo.Exists) {
				CreateEmpty();
			}

			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection),new XmlRootAttribute("cached_banners_collection"));
			using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(PersistentPathWithFileName))
			{
				return serializer.Deserialize(reader) as ImageCacheCollection;
			}
		}

		public static void SaveToPersistentData(ImageCacheCollection offers) {
			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection),new XmlRootAttribute("cached_banners_collection"));
			// StreamWriter opened with only a path overwrites the file, so the whole index is
			// replaced by offers.
			TextWriter writer = new StreamWriter(PersistentPathWithFileName);
			serializer.Serialize(writer,offers);
			writer.Close();
		}

		public static void DeleteCurrentCachedBanners() {
			FileInfo fileInfo = new FileInfo(PersistentPathWithFileName);
			if (fileInfo.Exists) {
				fileInfo.Delete();
			}
		} 
	}

	public class ImageCacheDataModel {
		public string key;
		public string path;

		public ImageCacheDataModel() { }

		public ImageCacheDataModel(string key, string path) {
			this.key = key;
			this.path = path;
		}
	}


	public static class QuariToImageCache {
		public static ImageCacheDataModel GetCache(String key) {
			ImageCacheCollection cachedBanners = ImageCacheCollection.LoadFromPersistentData();
			// CompareTo is culture-sensitive. Find returns null when no entry matches and the
			// first entry when several do.
			return cachedBanners.CachedBanners.Find(x => x.key.CompareTo(key) == 0);
		}

		public static Texture2D LoadCachedImage(string key) {
			string path = GetPathJPG(key);
			byte[] bytes = QuariToIO.LoadByte(path);
			if (bytes == null) {
				return null;
			}

			// The initial size is only temporary, because LoadImage resizes the texture to the
			// decoded image.
			Texture2D image = new Texture2D(Screen.width, Screen.height);
			image.LoadImage(bytes);
			return image;
		}

		public static void SaveCachedImage(string key, Texture2D img) {
			string path = GetPathJPG(key);
			byte[] bytes = img != null ? img.EncodeToJPG(50) : null;

			DirectoryInfo bannersInfo = new DirectoryInfo(UnityEngine.Application.persistentDataPath + "/QuariTo/banners");
			if (!bannersInfo.Exists) {
				bannersInfo.Create();
			}

			QuariToIO.SaveByte(bytes, path);

			ImageCacheCollection cachedBanners = ImageCacheCollection.LoadFromPersistentData();
			// The entry is appended even if the key is already indexed. The path depends only on
			// the key, so duplicates point to the same file.
			cachedBanners.CachedBanners.Add(new ImageCacheDataModel(key, path));
			ImageCacheCollection.SaveToPersistentData(cachedBanners);
		}

		public static string GetPathJPG(string key) {
			return string.Format("{0}/QuariTo/banners/{1}.jpg", UnityEngine.Application.persistentDataPath, key);
		}
	}
}
