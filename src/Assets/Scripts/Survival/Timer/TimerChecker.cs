/*
 * Keeps per-save-slot timers that count up once per real second, stored in a collection that is
 * saved as XML. Start takes the collection from ParseObjects (or builds three empty slot lists and
 * three game-start ids) and then starts a main-thread UniRx interval that ignores time scale and
 * adds 1 to Ticks of every timer in SaveController.CurrentSlot. Callers get a Guid from AddTimer
 * and later ask CheckTimer, LeftTime or ProceedTimer about it. Every lookup goes through the
 * current slot, so timers of other slots neither advance nor can be found. On pause or quit the
 * collection is handed back to ParseObjects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Survival.Timer;
using UniRx;
using UnityEngine;

namespace Survival.Timer
{
    public class TimerChecker : MonoBehaviour
    {
        /// <summary>
        /// Indexed by save slot 0..2; filled by LoarTimers in Start, so calls made before Start see
        /// it unset.
        /// </summary>
        public TimerCollection Timers;
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// The new timer starts at Ticks 0 and records the network UTC time; the returned Guid is
        /// the only handle callers keep.
        /// </summary>
        public Guid AddTimer()
        {
            var networkTime = MyNetworkTime.Instance.GetTimeUTC();
            var timerModel = new TimerDataModel()
            {
                Guid = Guid.NewGuid(),
                StartTime = networkTime,
                Ticks = 0
            };
            Timers.Timers[SaveController.CurrentSlot].Add(timerModel);
            return timerModel.Guid;
        }

        /// <summary>
        /// True when the current slot still holds a timer whose Guid equals that slot's stored
        /// game-start id.
        /// </summary>
        public bool CheckInitStartTimer(int i)
        {
            var timer = Timers.Timers[SaveController.CurrentSlot].AsEnumerable().Where(q => q.Guid == Timers.GamestartTimers[SaveController.CurrentSlot]).ToList();
            if (timer.Any())
                return true;
            return false;
        }
        
        /// <summary>
        /// Removing the previous game-start timer first means repeated calls leave at most one such
        /// timer in the slot, and the stored id always points at the fresh one.
        /// </summary>
        public void AddGameStartTimer()
        {
            var timer = Timers.Timers[SaveController.CurrentSlot].AsEnumerable().Where(q => q.Guid == Timers.GamestartTimers[SaveController.CurrentSlot]).ToList();
            if (timer.Any())
                RemoveTimer(timer.First().Guid);
            Timers.GamestartTimers[SaveController.CurrentSlot] = AddTimer();
        }

        /// <summary>
        /// If no timer matches, null is passed to List.Remove, which finds nothing and leaves the
        /// list unchanged.
        /// </summary>
        public void RemoveTimer(Guid guid)
        {
            var timer = GetTimer(guid);
            Timers.Timers[SaveController.CurrentSlot].Remove(timer);
        }

        public void ZeroTimer(Guid guid)
        {
            var timer = GetTimer(guid);
            if (timer == null)
                return;
            timer.Ticks = 0;

        }

        /// <summary>
        /// Searches only the current slot's list and returns the first match, or null when the Guid
        /// is absent there.
        /// </summary>
        private TimerDataModel GetTimer(Guid guid)
        {
            var timer = Timers.Timers[SaveController.CurrentSlot].AsEnumerable().Where(q => q.Guid == guid).ToList();
            if (!timer.Any())
                return null;
            return timer.First();
        }

        /// <summary>
        /// Null means the timer is unknown; otherwise true once Ticks strictly exceeds seconds,
        /// e.g. for seconds 5 the result is false at 5 ticks and true at 6.
        /// </summary>
        public bool? CheckTimer(Guid guid, float seconds)
        {
            var timer = GetTimer(guid);
            if (timer == null)
                return null;
            return timer.Ticks > seconds;
        }

        /// <summary>
        /// Can go negative once the timer has passed the limit, e.g. seconds 5 and Ticks 7 give -2;
        /// an unknown Guid throws instead of returning a value.
        /// </summary>
        public float LeftTime(Guid guid, float seconds)
        {
            var timer = GetTimer(guid);
            if (timer == null)
                throw new ArgumentOutOfRangeException();
            return seconds - timer.Ticks;
        }

        public float ProceedTimer(Guid guid)
        {
            var timer = GetTimer(guid);
            if (timer == null)
                throw new ArgumentOutOfRangeException();
            return timer.Ticks;
        }
        /// <summary>
        /// A collection with no slot lists (for example one read from a freshly written empty XML
        /// file) gets three empty lists, one per slot.
        /// </summary>
        private void LoarTimers()
        {
            Timers = ParseObjects.instance.TimerCollection ?? new TimerCollection();
            if(Timers.Timers == null || Timers.Timers.Count == 0)
            {
                Timers.Timers = new List<TimerDataModel>[3];
                for (var i = 0; i < 3; i++)
                {
                    Timers.Timers[i] = new List<TimerDataModel>();
                }
            }
            if (Timers.GamestartTimers == null)
                Timers.GamestartTimers = new Guid[3];
        }

        private void Start()
        {
            LoarTimers();
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x=>
                {
                    // Slots outside 0..2, such as -1 before a slot is chosen, would index outside
                    // the three lists, so the tick is skipped.
                    if(SaveController.CurrentSlot<0 || SaveController.CurrentSlot>2)
                        return;
                    foreach (var item in Timers.Timers[SaveController.CurrentSlot])
                    {
                        item.Ticks += 1;
                    }
                }).AddTo(_disposables);
        }

        void Save()
        {
            // Only hands the reference back to ParseObjects; writing it to disk is done elsewhere.
            ParseObjects.instance.TimerCollection = Timers;
        }

        void OnApplicationPause(bool pause)
        {
            Save();
        }

        private void OnApplicationQuit()
        {
            Save();
            // Disposes the interval subscription so no more ticks run after quit.
            _disposables.Clear();
        }
    }
    /// <summary>
    /// XML shape of the saved timers: one list of timers per slot plus one game-start timer id per
    /// slot.
    /// </summary>
    [XmlType("timers_collection")]
    public class TimerCollection
    {
        #region PROPERTIES
        [XmlArrayAttribute("collection")]
        public SlotList<List<TimerDataModel>> Timers;

        [XmlElement("game_start_timers")]
        public Guid[] GamestartTimers;
        
        #endregion

        #region METHODS
        /// <summary>
        /// Writes an empty collection to path/timers.xml, replacing any existing file, so a later
        /// load has something to read.
        /// </summary>
        static void NewTestCollections(string path)
        {
            TimerCollection test = new TimerCollection();

            XmlSerializer serializer = new XmlSerializer(typeof(TimerCollection), new XmlRootAttribute("timers_collection"));

            TextWriter textWriter = new System.IO.StreamWriter(path + "/timers.xml", false);

            serializer.Serialize(textWriter, test);

            textWriter.Close();
        }

        /// <summary>
        /// Creates the directory and a default file when missing, then deserialises
        /// path/timers.xml; the result is null if the root does not read as a TimerCollection.
        /// </summary>
        public static TimerCollection LoadFromPersistentData(string path)
        {
            var directorityInfo = new System.IO.DirectoryInfo(path);

            if (!directorityInfo.Exists)
                directorityInfo.Create();

            var fileInfo = new System.IO.FileInfo(path + "/timers.xml");

            if (!fileInfo.Exists)
                NewTestCollections(path);


            XmlSerializer serializer = new XmlSerializer(typeof(TimerCollection), new XmlRootAttribute("timers_collection"));

            using (var stringReader = System.Xml.XmlReader.Create(path + "/timers.xml"))
            {
                return serializer.Deserialize(stringReader) as TimerCollection;
            }
        }


        /// <summary>
        /// Always writes to persistentDataPath/data/timers.xml, which matches
        /// LoadFromPersistentData only when that path argument is persistentDataPath/data.
        /// </summary>
        public static void SaveTimers(TimerCollection timers)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TimerCollection), new XmlRootAttribute("timers_collection"));
            TextWriter textWriter = new System.IO.StreamWriter(Application.persistentDataPath + "/data/timers.xml");
            serializer.Serialize(textWriter, timers);
            textWriter.Close();
        }

        public static void DeleteCurrentTimers()
        {
            var fileInfo = new System.IO.FileInfo(Application.persistentDataPath + "/data/timers.xml");
            if (fileInfo.Exists)
                fileInfo.Delete();
        }
        #endregion
    }

    /// <summary>
    /// One timer; Ticks holds the count of interval ticks received while its slot was current.
    /// </summary>
    public class TimerDataModel
    {
        [XmlAttribute("start_time")]
        public DateTime StartTime;

        [XmlAttribute("ticks")]
        public float Ticks;

        [XmlAttribute("guid")]
        public Guid Guid;
    }
}
