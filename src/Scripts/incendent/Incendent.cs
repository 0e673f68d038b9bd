/*
 * Defines the data model for Incendent entries and its XML persistence. IncendentConfigCollection
 * is the configuration loaded from a Resources text asset: lists of Incendent entries, each with
 * start and completion conditions, aftermath rewards, and repeat and timer properties.
 * CurrentIncendentsCollection is the saved state, split into started, completed and failed groups
 * of slots. That state is loaded from a file under a given folder and saved to a fixed file under
 * persistent data. IncendentNameComparer lets set-style operations treat two entries with the same
 * Name as one.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UniRx;

namespace Survival.Incendent
{
    [XmlTypeAttribute("current_incendents")]
    public class CurrentIncendentsCollection
    {
        /// <summary>
        /// Each group holds one observable collection per slot. NewTestCollections seeds three
        /// slots in every group.
        /// </summary>
        [XmlArray("started")]
        public SlotList<ReactiveCollection<Incendent>> Started;

        [XmlArray("completed")]
        public SlotList<ReactiveCollection<Incendent>> Completed;

        [XmlArray("failed")]
        public SlotList<ReactiveCollection<Incendent>> Failed;


        /// <summary>
        /// Writes an empty state file with three empty collections in each group, overwriting path
        /// + "/currentIncendents.xml".
        /// </summary>
        private static void NewTestCollections(string path)
        {
            CurrentIncendentsCollection collections = new CurrentIncendentsCollection();
            collections.Started = new[] { new ReactiveCollection<Incendent>(), new ReactiveCollection<Incendent>(), new ReactiveCollection<Incendent>() };
            collections.Completed = new[] { new ReactiveCollection<Incendent>(), new ReactiveCollection<Incendent>(), new ReactiveCollection<Incendent>() };
            collections.Failed = new[] { new ReactiveCollection<Incendent>(), new ReactiveCollection<Incendent>(), new ReactiveCollection<Incendent>() };

            XmlSerializer serializer = new XmlSerializer(typeof(CurrentIncendentsCollection),
                        new XmlRootAttribute("current_incendents"));
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(path + "/currentIncendents.xml", false);
            serializer.Serialize(streamWriter, collections);
            streamWriter.Close();
        }

        /// <summary>
        /// A missing folder is created and a missing file is first seeded with empty collections,
        /// so a first run reads back empty groups. The reader is closed before returning.
        /// </summary>
        public static CurrentIncendentsCollection LoadFromPersistentData(string path)
        {
            System.IO.DirectoryInfo directoryExist = new System.IO.DirectoryInfo(path);
            if (!directoryExist.Exists)
            {
                directoryExist.Create();
            }

            System.IO.FileInfo fileExist = new System.IO.FileInfo(path + "/currentIncendents.xml");
            if (!fileExist.Exists)
            {
                NewTestCollections(path);
            }

            XmlSerializer deserializer = new XmlSerializer(typeof(CurrentIncendentsCollection), new XmlRootAttribute("current_incendents"));
            System.Xml.XmlReader streamReader = System.Xml.XmlReader.Create(path + "/currentIncendents.xml");
            CurrentIncendentsCollection collections = deserializer.Deserialize(streamReader) as CurrentIncendentsCollection;
            streamReader.Close();

            return collections;

        }
        /// <summary>
        /// Writes to persistentDataPath + "/data/currentIncendents.xml" whatever folder was given
        /// to LoadFromPersistentData, replacing the existing file.
        /// </summary>
        public static void SaveCurrentIncendents(CurrentIncendentsCollection incendents)
        {

            XmlSerializer serializer = new XmlSerializer(typeof(CurrentIncendentsCollection),
            new XmlRootAttribute("current_incendents"));
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(UnityEngine.Application.persistentDataPath + "/data/currentIncendents.xml");
            serializer.Serialize(streamWriter, incendents);
            streamWriter.Close();

        }
        /// <summary>
        /// After this, a LoadFromPersistentData on the same folder seeds a fresh empty file.
        /// </summary>
        public static void DeleteCurrentIncendents()
        {
            System.IO.FileInfo fileExist = new System.IO.FileInfo(UnityEngine.Application.persistentDataPath + "/data/currentIncendents.xml");
            if (fileExist.Exists)
            {
                fileExist.Delete();
            }
        }
    }

    public class IncendentNameComparer : IEqualityComparer<Incendent>
    {
        /// <summary>
        /// Equality is by Name alone. A null on either side is never equal, even when both are
        /// null, but two non-null entries whose names are both null are equal.
        /// </summary>
        public bool Equals(Incendent x, Incendent y)
        {
            if (x == null || y == null)
            {
                return false;
            }

            if (x.Name == y.Name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Kept consistent with Equals: equal names give equal hashes, and a null entry or a null
        /// name hashes to 0.
        /// </summary>
        public int GetHashCode(Incendent inc)
        {
            if (Object.ReferenceEquals(inc, null))
            {
                return 0;
            }

            int hashIncName = inc.Name == null ? 0 : inc.Name.GetHashCode();

            return hashIncName;
        }
    }

    public class IncendentProperties
    {
        [XmlElement("repeats")]
        public IncendentRepeatProperties Repeats;

        [XmlElement("times")]
        public IncendentTimerProperties Timer;

        [XmlAttribute("start_time")]
        public DateTime StartTime;
    }
    public class Incendent
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("properties")]
        public IncendentProperties Properties;

        /// <summary>
        /// Nullable, so a missing weight element can be told apart from a weight of 0.
        /// </summary>
        [XmlElement("weight")]
        public float? Weight;

        [XmlElement("quest")]
        public Quest Quest;

        /// <summary>
        /// Each start or complete element becomes one Condition directly under the incendent
        /// element. Aftermath entries, by contrast, are wrapped in an outer aftermath element.
        /// </summary>
        [XmlElement("start")]
        public List<Condition> Starts;

        [XmlElement("complete")]
        public List<Condition> Completes;

        [XmlArrayAttribute("aftermath")]
        public List<Aftermath> Aftermaths;
    }

    public class IncendentList
    {
        [XmlElement("incendent")]
        public Incendent[] Incindents;

        [XmlAttribute("name")]
        public string Name;

        /// <summary>
        /// Stays DateTime.MinValue when the next_start attribute is absent.
        /// </summary>
        [XmlAttribute("next_start")]
        public DateTime NextStart = DateTime.MinValue;

        [XmlAttribute("down_time_max")]
        public float DownTimeMax;

        [XmlAttribute("down_time_min")]
        public float DownTimeMin;
    }


    [XmlTypeAttribute("incindent_collections")]
    public class IncendentConfigCollection
    {
        [XmlElement("attention_time")]
        public float AttentionTime;

        [XmlElement("critical_time")]
        public float CriticalTime;

        /// <summary>
        /// XmlElement on the array maps each incindent_lists element to one IncendentList, with no
        /// outer wrapper.
        /// </summary>
        [XmlElement("incindent_lists")]
        public IncendentList[] Incindents;

        /// <summary>
        /// Builds a sample config: one list named List1 holding a single Incendent named TestInc.
        /// Its start condition holds a Get and a Destruction action. Its completion condition holds
        /// one Destruction action, and its one aftermath grants 3 StoneAxe.
        /// </summary>
        private static void NewTestCollections(string path)
        {
            IncendentConfigCollection testCollections = new IncendentConfigCollection();
            testCollections.Incindents = new IncendentList[1]
            {
                new IncendentList()
                {
                    // Only Name and the two down-time bounds are set here, so NextStart keeps its
                    // DateTime.MinValue default.
                    Name = "List1",
                    DownTimeMin = 300,
                    DownTimeMax = 600,
                    Incindents = new Incendent[]
                    {
                        new Incendent()
                        {
                            Aftermaths = new List<Aftermath>()
                            {
                                new Aftermath()
                                {
                                    Items = new List<ShopTemplateActionsItems>()
                                    {
                                         new ShopTemplateActionsItems() { amount = 3, name = "StoneAxe" }
                                    },
                                    Ui = IncindentAfterMathUI.Standart,
                                }
                            },
                            Completes = new List<Condition>()
                            {
                                new Condition()
                                {
                                    // Serialising a List<Action> that holds Destruction and Get
                                    // objects requires XmlSerializer to know those derived types.
                                    Actions = new List<Action>()
                                    {
                                        new Destruction()
                                        {
                                              // The completion sample fills every Destruction
                                              // field shown, including a skip cost of 500 in GOLD
                                              // and a MaxAmount of 200.
                                              Amount = 5f,
                                              Coords = new RectCoords() { AX = -100, AY = 500, BX = -900, BY = 1700 },
                                              Cost = 500,
                                              CurrencySkip = Currency.GOLD,
                                              Icon = "StoneAxe",
                                              Switch = SkipSwitch.constant,
                                              MaxAmount = 200,
                                              Text = "UOOOOO",
                                              Whats = new ActionEntityWhat[] { new ActionEntityWhatDino() { Name = "Stego" } },
                                              Weight = 1
                                        }
                                    },
                                    Alloted = false,
                                    Choice = 0
                                }
                            },
                            Starts = new List<Condition>()
                            {
                                new Condition()
                                {
                                     // The start condition has two actions. The second Destruction
                                     // sets only Amount, Coords and Whats, so Cost, Icon, Text and
                                     // its other fields keep their defaults.
                                     Actions = new List<Action>()
                                     {
                                        new Get()
                                        {
                                           // With Accumulate and TakeAway false, the Get sample
                                           // sets one what, one where-from and one where-with,
                                           // each given by name.
                                           Accumulate = false,
                                           Amount = 2,
                                           Coords = new RectCoords() { AX = 200, AY = -300, BX = 400, BY = 700 },
                                           Froms = new ActionEntityWhereFrom[]
                                           {
                                                new ActionEntityWhereFromDino() { Name = "Stego" }
                                           },
                                           TakeAway = false,
                                           Whats = new ActionEntityWhat[]
                                           {
                                                new ActionEntityWhatItem() { Name = "Axe" }
                                           },
                                           Withs = new ActionEntityWhereWith[]
                                           {
                                                new ActionEntityWhereWithInstrument() { Name = "Axe" }
                                           }
                                        },
                                        new Destruction()
                                        {
                                            Amount = 10,
                                            Coords = new RectCoords() { AX = 19, AY = -100, BX = 27, BY = -94 },
                                            Whats = new ActionEntityWhat[]
                                            {
                                                 new ActionEntityWhatItem()
                                            }
                                        }
                                     }
                                }
                            },
                            Name = "TestInc",
                            Quest = new Quest()
                            {
                                Properties = new QuestProperties()
                                {
                                    Description = "Desc",
                                    Icon = "IconAdr"
                                }
                            },
                            Properties = new IncendentProperties()
                            {
                                Repeats = new IncendentRepeatProperties()
                                {
                                    Cost = 5,
                                    Count = 2,
                                    Currency = Currency.GOLD,
                                    Ratio = 1.5f,
                                    Repeats = 2
                                },
                                Timer = new IncendentTimerProperties()
                                {
                                     Cost = 5,
                                     Count = 2,
                                     Currency = Currency.SAPPHIRE,
                                     Ratio = 2.5f,
                                     Timer = 600
                                }
                            },
                            Weight = 1,
                        }

                    }

                }
            };

            // Uses the same output scheme as ItemCollection.NewTestCollections: the sdata folder
            // is created, and the file goes to persistentDataPath + "s" + path.
            XmlSerializer serializer = new XmlSerializer(typeof(IncendentConfigCollection),
                        new XmlRootAttribute("incindent_collections"));
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(UnityEngine.Application.persistentDataPath + "sdata");
            if (!info.Exists)
            {
                info.Create();
            }
            System.IO.TextWriter streamWriter = new System.IO.StreamWriter(UnityEngine.Application.persistentDataPath + "s" + path, false);
            serializer.Serialize(streamWriter, testCollections);
            streamWriter.Close();
        }



        /// <summary>
        /// path is a Resources asset path without its extension. A missing asset makes
        /// Resources.Load return null, and the .text access then throws.
        /// </summary>
        public static IncendentConfigCollection LoadFromTextAsset(string path)
        {
            UnityEngine.TextAsset incindentDataXml = UnityEngine.Resources.Load<UnityEngine.TextAsset>(path);
            XmlSerializer deserializer = new XmlSerializer(typeof(IncendentConfigCollection), new XmlRootAttribute("incindent_collections"));
            return deserializer.Deserialize(new System.IO.StringReader(incindentDataXml.text)) as IncendentConfigCollection;
        }

    }
}
