/*
 * Accumulates the player's lifetime statistics as XML-serializable counters and per-type
 * dictionaries, and after each update pushes the matching value to GPGSLogin fields or achievement
 * methods. Most counters follow one pattern: increment locally, then set the GPGSLogin value to
 * the local count if that is larger, or else raise the GPGSLogin value by the same step so it
 * still rises.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace SurvivalClient
{
	// Общая статистика для отображения игроку
	[XmlType("statistics")]
	public class PlayerStatistic
	{
		[XmlElement("kills_dict")]
		public XmlSerializableDictionary<int, int> KillsDict = new XmlSerializableDictionary<int, int> ();

		[XmlElement("create_dict")]
		public XmlSerializableDictionary<string, int> CreateDict = new XmlSerializableDictionary<string, int> ();

		[XmlElement("resources_dict")]
		public XmlSerializableDictionary<int, int> ResourcesDict = new XmlSerializableDictionary<int, int> ();

		[XmlAttribute ("time")]
		public long time;

		[XmlAttribute ("days_count")]
		public int daysCount;

		[XmlAttribute ("deads")]
		public int Deads;

		[XmlAttribute ("kills")]
		public int Kills;

		[XmlAttribute ("builds")]
		public int Builds;

		[XmlAttribute ("craft_item")]
		public int CraftItem;

		[XmlAttribute ("get_damage")]
		public float GetDamage;

		[XmlAttribute ("shoot_count")]
		public int ShootCount;



		public PlayerStatistic ()
		{
		
		}

		public void AddDeads ()
		{
            GetDamage = 0;
            Deads++;
            // Example: a local Deads of 3 against GPGSLogin.Deads of 5 gives 6, while 7 against 5
            // gives 7. Damage taken resets to zero on each death.
            GPGSLogin.Deads = Deads > GPGSLogin.Deads ? Deads : GPGSLogin.Deads + 1;
		}

		public void AddKills (int type)
		{
			Kills++;
			GPGSLogin.Kills = Kills > GPGSLogin.Kills ? Kills : GPGSLogin.Kills + 1;

			// The first kill of a type stores 1 and later kills increment it; the new per-type
			// total goes to the achievement update.
			if (!KillsDict.ContainsKey (type)) {
				KillsDict.Add (type, 1);
			} else {
				KillsDict [type]++;
			}

			GPGSLogin.UpdateAchivmentKillsTypeCount (type, KillsDict [type]);
		}

		public void AddResources(int type)
		{
			if (!ResourcesDict.ContainsKey (type)) {
				ResourcesDict.Add (type, 1);
			} else {
				ResourcesDict [type]++;
			}

			GPGSLogin.UpdateAchivmentResourcesTypeCount (type, ResourcesDict [type]);
		}

		public void AddBuilds ()
		{
			Builds++;

			GPGSLogin.Builds = Builds > GPGSLogin.Builds ? Builds : GPGSLogin.Builds + 1;
		}

		public void AddShoot ()
		{
			ShootCount++;

			GPGSLogin.ShootCount = ShootCount > GPGSLogin.ShootCount ? ShootCount : GPGSLogin.ShootCount + 1;
		}

		public void AddCraftItem (string name, int count)
		{
			CraftItem += count;

			GPGSLogin.CraftItem = CraftItem > GPGSLogin.CraftItem ? CraftItem : GPGSLogin.CraftItem + count;

		}

		public void AddCreateDict (string name, int count)
		{
			if(name == null)
            {
				return;
            }
			
			if (!CreateDict.ContainsKey (name)) {
				CreateDict.Add (name, count);
			} else {
				CreateDict [name] += count;
			}
			GPGSLogin.UpdateAchivmentCreateItem (CreateDict);
		}

		public void AddDay ()
		{
			daysCount++;
			if (daysCount > GPGSLogin.Day) {
				GPGSLogin.Day = daysCount;
			}
		}

		public void AddTime (long delta)
		{
			time += delta;
			// Divides by 60 and adds only whole units beyond GPGSLogin.TimeM: a time of 150
			// against TimeM 1 gives 2.5 - 1 = 1.5, truncated to 1, so TimeM becomes 2.
			float timeM = time / (float)60;
			int newMinutes = (int)(timeM - GPGSLogin.TimeM);
			if(newMinutes >= 1)
            {
				GPGSLogin.TimeM += newMinutes;
            }
		}

		public void AddDamage (float dmg)
		{
			GetDamage += dmg;

			// Once accumulated damage reaches 5000, the achievement call repeats on every later
			// hit until AddDeads resets the total.
			if (GetDamage >= 5000f) {
				GPGSLogin.UpdateAchivmentGetDamage ();
			}
		}
	}
}
