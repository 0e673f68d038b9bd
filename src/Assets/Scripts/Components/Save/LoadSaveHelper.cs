/*
 * Persists XML-serialized objects under Application.persistentDataPath. By default it encrypts
 * them with Rijndael in ECB mode, using a key cut from the device's unique identifier, and stores
 * them as base64 text. SaveWithBackup writes on a background thread to a Temp file, checks that it
 * decrypts and deserializes, then moves the current file to Old and promotes Temp.
 * CheckCurrentAndOld picks the current file or falls back to Old, and Load decrypts and
 * deserializes the chosen path. Save writes one encrypted file directly, and the static lock keeps
 * background saves from overlapping.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival
{
    public class LoadSaveHelper
    {
        /// <summary>
        /// The key comes from the device identifier with dashes removed. A file written under
        /// another identifier fails to decrypt, and CheckData then rejects it.
        /// </summary>
        private static readonly string PrivateKey = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);

        /// <summary>
        /// Every background save and MoveTempSave take this lock, so saves that share a Temp path
        /// run one at a time. C# locks are re-entrant, so the nested lock in MoveTempSave does not
        /// block.
        /// </summary>
        private static System.Object _lock = new System.Object();

        /// <summary>
        /// For SaveWithBackup the path is the Temp file. FileMode.Create and the StreamWriter path
        /// constructor both overwrite any existing content.
        /// </summary>
        private static void SaveData(XmlSerializer serializer, string path, object toSaveObj, bool encrypt) 
        {
            
                if (encrypt)
                {
                    // сохраняем во временное место
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        serializer.Serialize(memoryStream, toSaveObj);
                        memoryStream.Flush();
                        memoryStream.Position = 0;
                        string toSave = new StreamReader(memoryStream).ReadToEnd();

                        FileStream fileStream = new FileStream(path, FileMode.Create);
                        StreamWriter streamWriter = new StreamWriter(fileStream);
                        streamWriter.WriteLine(EncryptData(toSave));
                        streamWriter.Close();
                        fileStream.Close();
                    }
                }
                else
                {
                    TextWriter textWriter = new StreamWriter(path);
                    serializer.Serialize(textWriter, toSaveObj);
                    textWriter.Close();
                }
            }

        private static void MoveTempSave(XmlSerializer serializer, string tempSavePath, string pathData, string pathOldData, bool encrypt) 
            {
            lock (_lock)
            { 
            // Only a Temp file that reads back successfully replaces the current file. Otherwise
            // the Temp file is discarded and the current and Old files stay untouched.
            if (CheckData(tempSavePath, serializer, encrypt))
                {
                    // Rotation order: the previous Old file is dropped, the current file becomes
                    // Old, then Temp becomes current. File.Delete does not throw on a missing
                    // file, so deleting the already-moved current path does nothing.
                    if (File.Exists(pathData))
                    {
                        File.Delete(pathOldData);
                        File.Move(pathData, pathOldData);
                    }
                    File.Delete(pathData);
                    File.Move(tempSavePath, pathData);
                }
                else
                {
                    File.Delete(tempSavePath);
                }
            }
        }

        /// <summary>
        /// Returns at once, because the write happens on a background thread; a Load issued right
        /// after may still read the previous file. The paths are persistentDataPath/path with .xml,
        /// Temp.xml and Old.xml appended, so data/pets_data gives pets_data.xml, pets_dataTemp.xml
        /// and pets_dataOld.xml in the data folder.
        /// </summary>
        public static void SaveWithBackup<T>(string xmlRoot, T dataObj, string path, bool encrypt = true) where T: class, new()
        {
            XmlSerializer serializer = new XmlSerializer(dataObj.GetType(), new XmlRootAttribute(xmlRoot));
            string tempSavePath = string.Format("{0}/{1}Temp.xml", Application.persistentDataPath, path);
            string pathOldData = string.Format("{0}/{1}Old.xml", Application.persistentDataPath, path);
            
            path = string.Format("{0}/{1}.xml", Application.persistentDataPath, path);
            ThreadStart saveThenMove = new ThreadStart(() => SaveData(serializer, tempSavePath, dataObj, encrypt));
            // A multicast ThreadStart calls its handlers in the order they were added, so the Temp
            // file is written before it is checked and moved.
            saveThenMove += new ThreadStart(() => MoveTempSave(serializer, tempSavePath, path, pathOldData, encrypt));
            Thread trd = new Thread(() => { lock (_lock) { saveThenMove(); } });
            trd.IsBackground = true;
            trd.Start();
        }

        /// <summary>
        /// Reports whether the file can be read, decrypted when encrypt is set, and deserialized.
        /// Any exception, such as a missing file, bad base64, a wrong key or malformed XML, gives
        /// false.
        /// </summary>
        private static bool CheckData(string path, XmlSerializer serializer, bool encrypt)
        {
            bool result = false;
            try
            {
                if (encrypt)
                {
                    string readData;
                    using (var readingStream = new StreamReader(path))
                    {
                        readData = DecryptData(readingStream.ReadToEnd());
                    }
                    using (TextReader reader = new StringReader(readData))
                    {
                        serializer.Deserialize(reader);
                        result = true;
                    }
                }
                else
                {
                    var reader = System.Xml.XmlReader.Create(path);
                    serializer.Deserialize(reader);
                    reader.Close();
                    result = true;
                }

            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Sets actualPath to the current file if it is valid, or else to the Old file if that is
        /// valid, and returns true. If neither is valid, it returns false with actualPath left at
        /// the current file's path, where callers write a fresh default.
        /// </summary>
        public static bool CheckCurrentAndOld(string path, out string actualPath , XmlSerializer serializer, bool encrypt = true)
        {
            string oldDataPath = string.Format("{0}/{1}Old.xml", Application.persistentDataPath, path);
            path = string.Format("{0}/{1}.xml", Application.persistentDataPath, path, SaveController.CurrentSlot);

            // если текущий существует и корректен
            // берем его
            FileInfo file = new FileInfo(path);
            actualPath = path;
            if (!file.Exists || !CheckData(path, serializer, encrypt))
            {
                // если он не найден/не корректен
                // берем старый
                // если и OLD сохранение не подходит - начинаем новое
                file = new FileInfo(oldDataPath);
                if (!file.Exists || !CheckData(oldDataPath, serializer, encrypt))
                {
                    return false;
                }
                actualPath = oldDataPath;
            }

            return true;
        }

        /// <summary>
        /// Always decrypts, so it reads only files written with encryption. It returns null with a
        /// warning when the file is missing. The serializer here has no explicit root attribute,
        /// unlike the one used by Save and SaveWithBackup.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                Debug.LogWarning("File " + path + " does not exist!");
                return null;
            }

            string data;
            using (var reader = new StreamReader(path))
            {
                data = DecryptData(reader.ReadToEnd());
            }

            T result;
            using (var stream = new MemoryStream())
            using (var writer = new StreamWriter(stream))
            {
                // AutoFlush pushes the text into the stream before it is rewound; without it, the
                // serializer could read an empty stream.
                writer.AutoFlush = true;
                writer.WriteLine(data);
                stream.Position = 0;
                result = new XmlSerializer(typeof(T)).Deserialize(stream) as T;
            }
            return result;
        }

        /// <summary>
        /// A synchronous, encrypted write straight to path, with no Temp or Old file; the load
        /// methods call it to create their default files.
        /// </summary>
        public static void Save<T>(string path, object value, string root) where T : class
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(root));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                serializer.Serialize(memoryStream, value);
                memoryStream.Flush();
                memoryStream.Position = 0;
                string toSave = new StreamReader(memoryStream).ReadToEnd();

                FileStream fileStream = new FileStream(path, FileMode.Create);
                StreamWriter streamWriter = new StreamWriter(fileStream);
                streamWriter.WriteLine(EncryptData(toSave));
                streamWriter.Close();
                fileStream.Close();
            }
        }

        public static string EncryptData(string toEncrypt)
        {
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            RijndaelManaged rDel = CreateRijndaelManaged();
            ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string DecryptData(string toDecrypt)
        {
            // Convert.FromBase64String skips whitespace, so the newline written after the
            // ciphertext is harmless; invalid base64 throws FormatException.
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

            RijndaelManaged rDel = CreateRijndaelManaged();
            ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            return Encoding.UTF8.GetString(resultArray);
        }

        private static RijndaelManaged CreateRijndaelManaged() 
        {
            byte[] pKey = Encoding.UTF8.GetBytes(PrivateKey);
            RijndaelManaged rijndael = new RijndaelManaged();
            byte[] aesKey = new byte[16];
            // Takes only the first 16 bytes of the identifier as a 128-bit key. An identifier
            // shorter than 16 bytes makes Array.Copy throw.
            Array.Copy(pKey, 0, aesKey, 0, 16);
            rijndael.Key = aesKey;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.ISO10126;
            return rijndael;
        }
    }
}
