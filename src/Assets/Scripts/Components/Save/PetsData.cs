/*
 * Stores the player's pet collection in an encrypted pets_data XML file through LoadSaveHelper.
 * Loading creates the data folder and, when no valid current or Old file exists, writes an empty
 * default collection first. Saving uses the background temp-file backup, and deleting removes both
 * the main and Old files.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Survival.Character;
using UnityEngine;

namespace Survival.Save
{
    [Serializable]
    [XmlType("pets_data")]
    public class PetsData
    {
        [XmlElement("playet_pets_collection")]
        public SavePlayerPetCollection PetCollection;

        public static void NewTestCollections(string path)
        {
            PetsData test = new PetsData();

            test.PetCollection = new SavePlayerPetCollection();

            LoadSaveHelper.Save<PetsData>(path, test, "pets_data");
        }

        public static PetsData LoadFromPersistentData()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(PetsData), new XmlRootAttribute("pets_data"));

            // The data folder must exist before any save file is written into it.
            DirectoryInfo directory = new DirectoryInfo(_path);
            if (!directory.Exists)
            {
                directory.Create();
            }

            // If no file is valid, path still names data/pets_data.xml, so the default is written
            // there and then loaded.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/pets_data", out string path, serializer))
            {
                NewTestCollections(path);
            }

            return LoadSaveHelper.Load<PetsData>(path);
        }

        public static void SaveCurrentPets(PetsData petsData)
        {
            LoadSaveHelper.SaveWithBackup("pets_data", petsData, "data/pets_data");
        }

        public static void DeletePetsData()
        {
            FileInfo file = new FileInfo(Application.persistentDataPath + "/data/pets_data.xml");
            if (file.Exists)
            {
                file.Delete();
            }
            file = new FileInfo(Application.persistentDataPath + "/data/pets_dataOld.xml");
            if (file.Exists)
            {
                file.Delete();
            }
        }

        private static string _path = Application.persistentDataPath + "/data/";
    }
}
