/*
 * Loads, saves and deletes the XML list of despawned resources under the data/despawnedRes path,
 * with despawned_resources as the root element. The comparer treats two entries as equal when
 * their ids match, so set operations using it keep one entry per id.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using SurvivalClient;
using Survival;

namespace SurvivalClient
{
    [XmlType("despawned_resources")]
	public class DespawnedResCollection
	{
        [XmlArray("list")]
		public List<ResourceDespawed> DespawnResource;

		public DespawnedResCollection ()
		{
			
		}

		static void NewTestCollections(string path){
			DespawnedResCollection collection = new DespawnedResCollection();
			collection.DespawnResource = new List<ResourceDespawed>();
			LoadSaveHelper.Save<DespawnedResCollection>(path, collection, "despawned_resources");
		}

		public static DespawnedResCollection LoadFromPersistentData(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(DespawnedResCollection), new XmlRootAttribute("despawned_resources"));
			DirectoryInfo info = new DirectoryInfo(path);
			if (!info.Exists)
			{
				info.Create();
			}

			// If the current and old files both fail the check, an empty list is written first so
			// that the Load below has a file to read; path holds the out value from here on.
			if (!LoadSaveHelper.CheckCurrentAndOld("data/despawnedRes", out path, serializer, true))
			{
				NewTestCollections(path);
			}

			return LoadSaveHelper.Load<DespawnedResCollection> (path);
		}

		public static void SaveCurrentUserDespawnedRes(DespawnedResCollection res){
			LoadSaveHelper.SaveWithBackup<DespawnedResCollection> ("despawned_resources", res, "data/despawnedRes", true);
		}

		/// <summary>
		/// Removes both the current file and its Old copy under the persistent data folder; a
		/// missing file is skipped.
		/// </summary>
		public static void DeleteCurrentDespawned(){
			FileInfo info = new FileInfo (Application.persistentDataPath + "/data/despawnedRes.xml");
			if (info.Exists) {
				info.Delete ();
			}

			info = new FileInfo (Application.persistentDataPath + "/data/despawnedResOld.xml");
			if (info.Exists) {
				info.Delete ();
			}
		}

	}
}

namespace SurvivalClient
{
	public class DespawnResourcesNameComparer : IEqualityComparer<ResourceDespawed>
	{
		public DespawnResourcesNameComparer() { }

		public bool Equals(ResourceDespawed x, ResourceDespawed y)
		{

			// A null on either side is never equal, even null against null, while GetHashCode maps
			// null to 0.
			if (x == null || y == null)
				return false;

			if (x.id == y.id)
				return true;
			
			return false;
		}

		public int GetHashCode(ResourceDespawed coll)
		{
			if (object.ReferenceEquals(coll, null)) return 0;

			return coll.id.GetHashCode();
		}
	}
}
