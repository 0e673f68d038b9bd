/*
 * Loads one saved object of type T from the data folder under persistentDataPath. It never returns
 * null: when no file can be read, or the read gives null, the caller gets a new T.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Survival.Save
{
    // Чтение файла сохранения: текущий, если он цел, иначе Old, иначе новый объект
    public static class SaveFile
    {
        public static T Load<T>(string root, string path) where T : class, new()
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/data");
            XmlSerializer serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(root));
            string actualPath;
            // The helper chooses which file to read into actualPath, using a serializer built with
            // the caller's XML root name.
            if (!LoadSaveHelper.CheckCurrentAndOld(path, out actualPath, serializer))
            {
                return new T();
            }
            return LoadSaveHelper.Load<T>(actualPath) ?? new T();
        }
    }
}
