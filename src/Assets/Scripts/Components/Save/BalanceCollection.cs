/*
 * Keeps the player's currency balances and the no-ads and egg-map flags in an encrypted balance
 * XML file through LoadSaveHelper. LoadFromPersistentData picks the current or Old file; when
 * neither deserializes, it first writes a default built from PlayerPrefs values. Saves go through
 * the background temp-file backup.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
    public class BalanceCollection
    {
    }

    [XmlType("balance")]
    public class BalanceDataCollection
    {
        [XmlAttribute("golds")]
        public float Golds;

        [XmlAttribute("SAPPHIREs")]
        public float CrystalEggs;

        [XmlAttribute("ancillary")]
        public float Ancillary;

        [XmlAttribute("noads")]
        public bool NoAds;

        [XmlAttribute("eggmap")]
        public bool EggMap;

        private static void NewTestCollections(string path)
        {
            // EggMap is never set here, so a newly created balance starts with it false.
            BalanceDataCollection test = new BalanceDataCollection();

            test.CrystalEggs = PlayerPrefs.GetFloat("BalanceCrystalEgg", 0);
            test.Golds = PlayerPrefs.GetFloat("BalanceGold", 0);
            test.Ancillary = PlayerPrefs.GetFloat("BalanceAncillary", 0);

            // Stores 0 for Balance.noAds when the key is absent, so the read below finds a stored
            // value; only the value 1 turns NoAds on.
            if (!PlayerPrefs.HasKey("Balance.noAds"))
            {
                PlayerPrefs.SetInt("Balance.noAds", 0);
                PlayerPrefs.Save();
            }
            test.NoAds = PlayerPrefs.GetInt("Balance.noAds") == 1;

            LoadSaveHelper.Save<BalanceDataCollection>(path, test, "balance");
        }

        public static BalanceDataCollection LoadFromPersistentData(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(BalanceDataCollection), new XmlRootAttribute("balance"));

            DirectoryInfo directory = new DirectoryInfo(path);
            if (!directory.Exists)
            {
                directory.Create();
            }

            // The out parameter replaces path. When neither file is usable, it stays the main
            // data/balance.xml path, and the default is written there.
            if (!LoadSaveHelper.CheckCurrentAndOld("data/balance", out path, serializer))
            {
                NewTestCollections(path);
            }
            
            BalanceDataCollection collection = LoadSaveHelper.Load<BalanceDataCollection>(path);

            return collection;
        }

        public static void SaveCurrentBalance(BalanceDataCollection balance)
        {
            LoadSaveHelper.SaveWithBackup("balance", balance, "data/balance");
        }

        public static void DeleteBalance()
        {
            // Removes only the main file. An existing balanceOld.xml remains, so a later load
            // falls back to it.
            FileInfo file = new FileInfo(Application.persistentDataPath + "/data/balance.xml");
            if (file.Exists) {
                file.Delete();
            }
        }
    }
}
