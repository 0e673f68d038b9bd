/*
 * Keeps the player's running sale state in an encrypted currentSales XML file: the active Sale,
 * plus a down time and the moment it started. Loading follows the same current-or-Old check as the
 * other save types and writes an encrypted default when neither file is valid. Saving goes through
 * LoadSaveHelper's background temp-file backup.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Survival.Interface.Game.Utils;
using Survival.Interface.Game.XmlParser;
using Survival.Interface.Game.Sales;
using UnityEngine;

namespace Survival.Interface.Game.Sales
{
    [XmlType("current_user_sales")]
    public class CurrentUserSale
    {
        /// <summary>
        /// Declared as Sale, so any of the derived sale types listed by XmlInclude on Sale can be
        /// stored here and comes back as that type.
        /// </summary>
        [XmlElement("active_sale")]
        public Sale ActiveSale;

        [XmlAttribute("current_down_time")]
        public float CurrentDownTime;

        [XmlAttribute("current_down_time_start")]
        public DateTime CurrentDownTimeStart;
        
        private static void NewTestCollections(string path)
        {
            CurrentUserSale test = new CurrentUserSale();

            test.CurrentDownTime = 0;
            // The default record starts with zero down time and the earliest DateTime as its
            // start.
            test.CurrentDownTimeStart = DateTime.MinValue;

            XmlSerializer serializer = new XmlSerializer(typeof(CurrentUserSale), new XmlRootAttribute("current_user_sales"));
            // Same encrypted format as LoadSaveHelper.Save: the XML is read back as text,
            // encrypted and written as one base64 line, so that Load can read it.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                serializer.Serialize(memoryStream, test);
                memoryStream.Flush();
                memoryStream.Position = 0;
                string toSave = new StreamReader(memoryStream).ReadToEnd();

                FileStream fileStream = new FileStream(path, FileMode.Create);
                StreamWriter streamWriter = new StreamWriter(fileStream);
                streamWriter.WriteLine(LoadSaveHelper.EncryptData(toSave));
                streamWriter.Close();
                fileStream.Close();
            }
        }

        public static CurrentUserSale LoadFromPersistentData(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CurrentUserSale), new XmlRootAttribute("current_user_sales"));

            DirectoryInfo directory = new DirectoryInfo(path);
            if (!directory.Exists)
            {
                directory.Create();
            }

            if (!LoadSaveHelper.CheckCurrentAndOld("data/currentSales", out path, serializer))
            {
                NewTestCollections(path);
            }

            CurrentUserSale collection = LoadSaveHelper.Load<CurrentUserSale>(path);

            return collection;
        }

        public static void SaveCurrentUserSales(CurrentUserSale sales)
        {
            LoadSaveHelper.SaveWithBackup("current_user_sales", sales, "/data/currentSales");
        }

        public static void DeleteCurrentSales()
        {
            // Removes both the main and Old files, so the next load finds neither and recreates
            // the default.
            FileInfo file = new FileInfo(Application.persistentDataPath + "/data/currentSales.xml");
            if (file.Exists)
            {
                file.Delete();
            }
            file = new FileInfo(Application.persistentDataPath + "/data/currentSalesOld.xml");
            if (file.Exists)
            {
                file.Delete();
            }
        }
    }
}
