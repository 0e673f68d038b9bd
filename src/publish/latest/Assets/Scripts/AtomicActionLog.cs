/*
 * Defines the kinds of logged atomic action and the per-slot log that stores them as XML. Each
 * AtomicAction subclass maps to its own XML type name and carries only the entity references it
 * needs; several carry none. AtomicActionsLog keeps three slot lists and loads them from a given
 * folder, seeding an empty file first when none exists. It saves them under persistentDataPath +
 * "/data" after stripping out every AtomicTime entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Survival.Incendent
{
    #region AtomicActions

    /// <summary>
    /// Serialised under the XML type name atomic_throw, not a name taken from the class.
    /// </summary>
    [Serializable]
    [XmlTypeAttribute("atomic_throw")]
    public class AtomicDrop : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }

    [Serializable]
    [XmlTypeAttribute("atomic_implement")]
    public class AtomicImplement : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;

        [XmlElement("wherewith")]
        public ActionEntityWhereWith With;
    }

    [Serializable]
    [XmlTypeAttribute("atomic_spend")]
    public class AtomicSpend : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;

        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom From;
    }

    /// <summary>
    /// Carries no data of its own. SaveCurrentIncendents strips these entries out before writing.
    /// </summary>
    [Serializable]
    [XmlTypeAttribute("atomic_time")]
    public class AtomicTime : AtomicAction
    {
    }

    [Serializable]
    [XmlTypeAttribute("atomic_enter")]
    public class AtomicEnter : AtomicAction
    {

    }

    [Serializable]
    [XmlTypeAttribute("atomic_exit")]
    public class AtomicExit : AtomicAction
    {

    }

    [Serializable]
    [XmlTypeAttribute("atomic_death")]
    public class AtomicDeath : AtomicAction
    {

    }

    #endregion


    [Serializable]
    [XmlTypeAttribute("atomic_actions_log")]
    public class AtomicActionsLog
    {
        /// <summary>
        /// One list per slot. NewTestCollections seeds three, and SaveCurrentIncendents indexes
        /// slots 0 to 2, so the array needs at least three entries.
        /// </summary>
        [XmlArray("actions")]
        public SlotList<List<AtomicAction>> AtomicActionsSlot;

        /// <summary>
        /// Writes an empty three-slot log to path + "/atomicActionsLog.xml", overwriting any file
        /// already there.
        /// </summary>
        private static void NewTestCollections(string path)
        {
            AtomicActionsLog collections = new AtomicActionsLog();
            collections.AtomicActionsSlot = new List<AtomicAction>[3];
            collections.AtomicActionsSlot[0] = new List<AtomicAction>();
            collections.AtomicActionsSlot[1] = new List<AtomicAction>();
            collections.AtomicActionsSlot[2] = new List<AtomicAction>();

            XmlSerializer serializer = new XmlSerializer(typeof(AtomicActionsLog),
                        new XmlRootAttribute("atomic_actions_log"));
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(path + "/atomicActionsLog.xml", false);
            serializer.Serialize(streamWriter, collections);
            streamWriter.Close();
        }

        /// <summary>
        /// A missing folder is created and a missing file is first seeded with three empty slots,
        /// so a first load returns empty lists.
        /// </summary>
        public static AtomicActionsLog LoadFromPersistentData(string path)
        {
            System.IO.DirectoryInfo directoryExist = new DirectoryInfo(path);
            if (!directoryExist.Exists)
            {
                directoryExist.Create();
            }

            System.IO.FileInfo fileExist = new System.IO.FileInfo(path + "/atomicActionsLog.xml");
            if (!fileExist.Exists)
            {
                NewTestCollections(path);
            }

            XmlSerializer deserializer = new XmlSerializer(typeof(AtomicActionsLog), new XmlRootAttribute("atomic_actions_log"));
            XmlReader streamReader = XmlReader.Create(path + "/atomicActionsLog.xml");
            AtomicActionsLog collections = deserializer.Deserialize(streamReader) as AtomicActionsLog;
            streamReader.Close();

            return collections;

        }
        /// <summary>
        /// Writes to persistentDataPath + "/data/atomicActionsLog.xml" whatever folder was given to
        /// LoadFromPersistentData. The AtomicTime entries are removed from the caller's log object
        /// itself, not only from the written file.
        /// </summary>
        public static void SaveCurrentIncendents(AtomicActionsLog log)
        {

            XmlSerializer serializer = new XmlSerializer(typeof(AtomicActionsLog),
            new XmlRootAttribute("atomic_actions_log"));
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(Application.persistentDataPath + "/data/atomicActionsLog.xml");
            for (int i = 0; i < 3; i++)
            {
                // Matches AtomicTime and any subclass of it. ToList takes a snapshot first,
                // because removing from the list while enumerating a live query over it throws
                // InvalidOperationException.
                var temporaryList = log.AtomicActionsSlot[i].Where(q => q as AtomicTime != null).ToList();
                foreach (var entry in temporaryList)
                {
                    log.AtomicActionsSlot[i].Remove(entry);
                }
            }
            serializer.Serialize(streamWriter, log);
            streamWriter.Close();

        }
        /// <summary>
        /// Removes only the file in the fixed persistentDataPath + "/data" folder.
        /// </summary>
        public static void DeleteCurrentLog()
        {
            System.IO.FileInfo fileExist = new System.IO.FileInfo(Application.persistentDataPath + "/data/atomicActionsLog.xml");
            if (fileExist.Exists)
            {
                fileExist.Delete();
            }
        }
    }
}
