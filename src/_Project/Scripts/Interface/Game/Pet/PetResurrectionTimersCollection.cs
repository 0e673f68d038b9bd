/*
 * XML file of pet resurrection end times, one entry per save slot and pet name. Loading reads from
 * a given directory, or returns an empty collection when the file is absent; saving always writes
 * to persistentDataPath/data, so the two meet only when the caller loads from that same directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Таймеры воскрешения погибших питомцев, по слотам сохранения (persistentDataPath/data/pet_timers.xml)
[XmlType("pet_timers_collection")]
public class PetResurrectionTimersCollection
{
    private const string FILE_NAME = "/pet_timers.xml";

    [XmlElement("timer")]
    public List<Timer> Timers = new List<Timer>();

    public class Timer
    {
        [XmlAttribute("slot")]
        public int Slot;

        [XmlAttribute("pet")]
        public string PetName;

        // сетевое время UTC, когда питомец воскреснет
        [XmlAttribute("end_time")]
        public DateTime EndTime;
    }

    public static PetResurrectionTimersCollection LoadFromPersistentData(string path)
    {
        Directory.CreateDirectory(path);
        if (!File.Exists(path + FILE_NAME))
        {
            return new PetResurrectionTimersCollection();
        }
        // The root name here must match the one in SaveTimers, or a saved file will not read back.
        XmlSerializer serializer = new XmlSerializer(typeof(PetResurrectionTimersCollection), new XmlRootAttribute("pet_timers_collection"));
        using (var reader = System.Xml.XmlReader.Create(path + FILE_NAME))
        {
            return serializer.Deserialize(reader) as PetResurrectionTimersCollection;
        }
    }

    public static void SaveTimers(PetResurrectionTimersCollection timers)
    {
        string path = Application.persistentDataPath + "/data";
        Directory.CreateDirectory(path);
        XmlSerializer serializer = new XmlSerializer(typeof(PetResurrectionTimersCollection), new XmlRootAttribute("pet_timers_collection"));
        // append is false, so each save replaces the whole file.
        using (TextWriter writer = new StreamWriter(path + FILE_NAME, false))
        {
            serializer.Serialize(writer, timers);
        }
    }
}
