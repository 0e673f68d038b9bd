/*
 * Reads and writes save slots as BinaryFormatter-serialized SaveLoad files under the persistent
 * data path, and passes cloud saving and loading to GPGSSave when signed in on the Google Play
 * build. Save serializes on the calling thread. A background thread then writes a temporary file,
 * reads it back to check it, and only then moves it over the slot file, keeping the previous file
 * as the slot's "Old" backup. _lock serializes these writes, since every slot shares one temporary
 * file. Results that touch the game world or the UI are queued with DoOnMainThread.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;

public class SaveController
{
    private const string SAVE_PREFIX = "Save";

    private static bool isDebug = false;

    /// <summary>
    /// -1 means not read yet, so the getter loads the value from PlayerPrefs, which also returns -1
    /// when nothing was stored.
    /// </summary>
    private static int _currentSlot = -1;

    private static object _lock = new object();

    public static int CurrentSlot
    {
        get
        {
            if (_currentSlot == -1)
            {
                _currentSlot = PlayerPrefs.GetInt("CurrentSlot", -1);
            }
            return _currentSlot;
        }
        // Persisted at once so the slot survives a restart.
        set
        {
            _currentSlot = value;
            PlayerPrefs.SetInt("CurrentSlot", _currentSlot);
            PlayerPrefs.Save();
        }
    }

    public static void Save(int selectSlot, SaveLoad data)
    {
        if (data == null)
        {
            return;
        }

        string pathData = GetPathData(selectSlot);
        string pathPNG = GetPathPNG(selectSlot);

        string pathOldData = GetPathOldData(selectSlot);

        if (isDebug)
        {
            MyDebug.Log("Save to data :" + pathData);
            MyDebug.Log("Save to png :" + pathPNG);
        }

        // Serialization happens here on the caller's thread, so the bytes reflect the data as it
        // is at this call and the thread only handles bytes.
        byte[] saveData = ObjectToByteArray(data);

        string tempSavePath = string.Format("{0}/{1}.bin", Application.persistentDataPath, "tempSaveSlot");

        // Both steps sit on one delegate and run in order: write the temp file, then verify it and
        // move it.
        ThreadStart tempSave = () =>
        {
            SaveByte(saveData, tempSavePath);
        };
        tempSave += () =>
        {
            MoveTempSave(tempSavePath, pathData, pathOldData);
        };

        // Both steps run under _lock, so a second save waits for the first to finish; MoveTempSave
        // takes the same lock again, which C# allows on the same thread.
        Thread mythread = new Thread(() => { lock (_lock) { tempSave(); } }); mythread.IsBackground = true;
        mythread.Start();

        // The toast is shown right away, before the background write has finished.
        PushController.ToastNotification(Localization.GetText("#GameSaved"));

        {
            // ---------------------------------------
            // --- Save to Cloud                   ---
            // ---------------------------------------
            DoOnMainThread.AddAction(() =>
            {
                // Unity objects such as WWW and PlayerPrefs are used here, so this part runs on
                // the main thread; it is skipped unless the player is signed in on the Google Play
                // build.
                if (GPGSLogin.authenticated == true && BuildSettings.Market == TargetMarket.GOOGLE_PLAY)
                {
                    string cloudFileName = GetCloudFileName(selectSlot);
                    Debug.Log("cloudFileName: " + cloudFileName);

                    if(isDebug)
                    {
                        MyDebug.Log("Save to cloud :" + cloudFileName);
                    }

                    // If no cloud file name is stored for this slot, nothing is saved to the
                    // cloud.
                    if (cloudFileName != string.Empty)
                    {
                        string pathPng = Application.streamingAssetsPath + "/logo_cloud.png";

                        WWW www = new WWW(pathPng);
                        // Busy-waits until the cover image has loaded, blocking the main thread in
                        // the meantime.
                        while (!www.isDone) { /* Для синхронного доступа к файлу*/ }
                        byte[] pngData = www.bytes;

                        // The statistic time, in seconds, is passed to the cloud save as a
                        // TimeSpan.
                        TimeSpan timeSpan = TimeSpan.FromSeconds(data.GetStatisticTime());


                        GPGSSave.SaveToCloud(cloudFileName, saveData, pngData, timeSpan);

                    }
                }

            }); // CALL MainThread
        }
    }

    public static bool LoadFromDisk(int selectSlot, out SaveLoad data)
    {
        string pathData = GetPathData(selectSlot);

        byte[] saveData = LoadByte(pathData);

        data = ByteArrayObjectTo(saveData);

        // Returns false when the file is missing or empty, or could not be deserialized.
        return data != null;
    }

    /// <summary>
    /// Same as LoadFromDisk, but reads the backup kept by the previous save.
    /// </summary>
    public static bool LoadFromDiskOld(int selectSlot, out SaveLoad data)
    {
        string pathData = GetPathOldData(selectSlot);

        byte[] saveData = LoadByte(pathData);

        data = ByteArrayObjectTo(saveData);

        return data != null;
    }

    public static void LoadFromCloud(int selectSlot, Action<SaveLoad> callbackData, Action<string> callbackURL)
    {

        if (GPGSLogin.authenticated == false ||
            BuildSettings.Market != TargetMarket.GOOGLE_PLAY)
        {
            // Both callbacks receive null and a sign-in is started, so callers must handle null.
            callbackData.Invoke(null);
            callbackURL.Invoke(null);
            GPGSLogin.Login();
            return;
        }

        string cloudFileName = GetCloudFileName(selectSlot);

        GPGSSave.LoadFromCloud(cloudFileName, callbackData, callbackURL);
    }

    public static void SelectSlotToSave(Action<string> callbackFileName)
    {
        if (GPGSLogin.authenticated == false ||
            BuildSettings.Market != TargetMarket.GOOGLE_PLAY)
        {
            callbackFileName.Invoke(null);
            GPGSLogin.Login();
            return;
        }
        GPGSSave.SelectSlotToSave(callbackFileName);
    }

    public static void SelectSlotToLoad(Action<string> callbackFileName)
    {
        if (GPGSLogin.authenticated == false ||
            BuildSettings.Market != TargetMarket.GOOGLE_PLAY)
        {

            callbackFileName.Invoke(null);
            GPGSLogin.Login();
            return;
        }
        GPGSSave.SelectSlotToLoad(callbackFileName);
    }

    static void MoveTempSave(string tempSavePath, string pathData, string pathOldData)
    {
        lock (_lock)
        {
            var tempSaveData = LoadByte(tempSavePath);
            var saveLoad = ByteArrayObjectTo(tempSaveData);

            // The temp file is read back and deserialized to check it before it replaces anything.
            if (saveLoad != null)
            {
                // то сейв нормально создался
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
                // A broken temp file is discarded, and the slot and its backup stay untouched.
                File.Delete(tempSavePath);

                DoOnMainThread.AddAction(() =>
                {
                    WorldEvents.BigSystemMsg(Localization.GetText("#FileSaveErrorMessage"));
                });
            }
        }
    }

    private static bool IsOldDataExists()
    {
        string pathData = GetPathOldData(CurrentSlot);
        return File.Exists(pathData);
    }

    public static void SaveByte(byte[] data, string path)
    {
        try
        {
            // FileMode.Create truncates any existing file.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(data);
                writer.Close();
            }
        }
        catch
        {
            // On any write error the message is queued for the main thread and SaveToDiskError is
            // raised. Nothing is rethrown, so MoveTempSave still runs, finds no valid temp file
            // and leaves the slot alone.
            DoOnMainThread.AddAction(() =>
            {
                WorldEvents.BigSystemMsg(Localization.GetText("#FileSaveErrorMessage"));
            });
            
            WorldEvents.SaveToDiskError();
        }
    }

    public static byte[] LoadByte(string path)
    {
        // Returns null rather than throwing when the file is missing.
        if (File.Exists(path) == false) return null;

        return File.ReadAllBytes(path);
    }

    private static byte[] ObjectToByteArray(SaveLoad obj)
    {
        if (obj == null)
            return null;

        BinaryFormatter bf = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }
    }

    private static byte[] TexToByteArraJPG(Texture2D icon)
    {
        return icon != null ? icon.EncodeToJPG(50) : null;
    }

    private static byte[] TexToByteArraPNG(Texture2D icon)
    {
        return icon != null ? icon.EncodeToPNG() : null;
    }

    public static SaveLoad ByteArrayObjectTo(byte[] arrBytes)
    {
        // Null or empty input yields null, which callers treat as no save.
        if (arrBytes == null || arrBytes.Length == 0)
            return null;
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter binForm = new BinaryFormatter();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);

        SaveLoad obj = null;
        // Only SerializationException is caught and logged; obj then stays null.
        try
        {
            obj = (SaveLoad)binForm.Deserialize(memStream);
        }
        catch (SerializationException e)
        {
            Debug.Log(e.ToString());
        }
        return obj;
    }

    public static Sprite ByteToSprite(byte[] data)
    {
        if (data == null) return null;
        // LoadImage replaces the screen-sized placeholder with the image's own size, and the
        // sprite covers the whole texture with a centered pivot.
        Texture2D tex = new Texture2D(Screen.width, Screen.height);

        tex.LoadImage(data);
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        return sprite;
    }

    #region PATH

    public static string GetSlotName(int selectSlot)
    {
        // Slot 2 gives "Save2", so its files are "Save2.bin", "Save2Old.bin" and
        // "Save2_Screen.png".
        return string.Format("{0}{1}", SAVE_PREFIX, selectSlot);
    }

    public static string GetPathData(int selectSlot)
    {
        return string.Format("{0}/{1}.bin", Application.persistentDataPath, GetSlotName(selectSlot));
    }

    public static string GetPathOldData(int selectSlot)
    {
        return string.Format("{0}/{1}Old.bin", Application.persistentDataPath, GetSlotName(selectSlot));
    }

    public static string GetPathPNG(int selectSlot)
    {
        return string.Format("{0}/{1}_Screen.png", Application.persistentDataPath, GetSlotName(selectSlot));
    }

    public static string GetCloudFileName(int selectSlot)
    {
        // Returns an empty string when no name was stored, which Save treats as having no cloud
        // file.
        return PlayerPrefs.GetString("CloudFileName_" + selectSlot);
    }

    public static void SetCloudFileName(int selectSlot, string fileName)
    {
        MyDebug.Log("SetCloudFileName " + selectSlot + " " + fileName);

        PlayerPrefs.SetString("CloudFileName_" + selectSlot, fileName);
        PlayerPrefs.Save();
    }

    public static string GetDataTimeToString()
    {
        // Replaces characters that are awkward in file names: spaces become underscores, and
        // slashes and colons become dots; the result follows the current culture's date format.
        string time = DateTime.Now.ToString();
        time = time.Replace(' ', '_');
        time = time.Replace('/', '.');
        time = time.Replace(':', '.');

        return time;
    }

    #endregion PATH

    public static void Clear()
    {
        // Covers slots 0 to 2 and deletes only their data and screenshot files.
        for (int i = 0; i < 3; i++)
        {
            string pathData = string.Empty;
            pathData = GetPathData(i);

            if (File.Exists(pathData))
            {
                File.Delete(pathData);
            }

            pathData = GetPathPNG(i);

            if (File.Exists(pathData))
            {
                File.Delete(pathData);
            }
        }
    }
}
