/*
 * Persists the current actions of one Action subtype as XML, one file per type. The file name is
 * "current" + the type name + "s.xml", for example currentGets.xml for Get. LoadFromPersistentData
 * reads from the folder it is given. SaveCurrentActions and DeleteCurrentActions always use
 * persistentDataPath + "/data", so a load sees saved data only when passed that same folder.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

namespace Survival.Incendent
{
    [Serializable]
    [XmlTypeAttribute("current_actions")]
    public class CurrentActions<T> where T : Action, new()
    {
        [XmlArray("actions")]
        public List<T> Actions;

        private static void NewTestCollections(string path)
        {
            CurrentActions<T> collections = new CurrentActions<T>();
            collections.Actions = new List<T>();

            XmlSerializer serializer = new XmlSerializer(typeof(CurrentActions<T>),
                        new XmlRootAttribute("current_actions"));
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(path + "/current" + typeof(T).Name + "s.xml", false);
            serializer.Serialize(streamWriter, collections);
            streamWriter.Close();
        }

        /// <summary>
        /// A missing folder is created and a missing file is first seeded with an empty list. A
        /// first load therefore returns an empty Actions list instead of failing.
        /// </summary>
        public static CurrentActions<T> LoadFromPersistentData(string path)
        {
            System.IO.DirectoryInfo directoryExist = new DirectoryInfo(path);
            if (!directoryExist.Exists)
            {
                directoryExist.Create();
            }

            System.IO.FileInfo fileExist = new System.IO.FileInfo(path + "/current" + typeof(T).Name + "s.xml");
            if (!fileExist.Exists)
            {
                NewTestCollections(path);
            }

            XmlSerializer deserializer = new XmlSerializer(typeof(CurrentActions<T>), new XmlRootAttribute("current_actions"));
            CurrentActions<T> collections;
            using (XmlReader streamReader = XmlReader.Create(path + "/current" + typeof(T).Name + "s.xml"))
            {
                collections = deserializer.Deserialize(streamReader) as CurrentActions<T>;
            }

            return collections;

        }
        public static void SaveCurrentActions(CurrentActions<T> actions)
        {

            XmlSerializer serializer = new XmlSerializer(typeof(CurrentActions<T>),
            new XmlRootAttribute("current_actions"));
            // The default StreamWriter mode replaces the whole file.
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(UnityEngine.Application.persistentDataPath + "/data/current" + typeof(T).Name + "s.xml");
            serializer.Serialize(streamWriter, actions);
            streamWriter.Close();

        }
        public static void DeleteCurrentActions()
        {
            System.IO.FileInfo fileExist = new System.IO.FileInfo(UnityEngine.Application.persistentDataPath + "/data/current" + typeof(T).Name + "s.xml");
            if (fileExist.Exists)
            {
                fileExist.Delete();
            }
        }
    }
}
