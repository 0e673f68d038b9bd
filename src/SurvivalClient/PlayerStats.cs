/*
 * Holds the player's stats in two dictionaries: playerStats for current HP, food and oxygen, which
 * is XML-serializable, and itemsStats for maximums and combat stats. GetStatValue falls back to
 * configured defaults when a key is absent, and current values fall back to their maximum. Callers
 * build a bonus dictionary from the equipped items with CalculateStats and pass it to SetStats,
 * which restores defaults and then adds the bonuses.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using Survival;
using SurvivalClient.EditorHelper;
using UnityEngine;

namespace SurvivalClient
{
	// Класс отвечает за статы акутальные для игрока
	public class PlayerStats
	{
		public Dictionary<StatEnum,float> itemsStats;
		public XmlSerializableDictionary<StatEnum,float> playerStats;

		public PlayerStats ()
		{
			itemsStats = new Dictionary<StatEnum, float>();
			playerStats = new XmlSerializableDictionary<StatEnum, float>();
		}

		public PlayerStats(XmlSerializableDictionary<StatEnum,float> newPlayerStats)
		{
			itemsStats = new Dictionary<StatEnum, float>();
			playerStats = newPlayerStats.Clone ();
		}

		public void SetDefault()
		{
			SetStatValue (StatEnum.MAX_HP, ParseObjects.instance.defaultValue.DEFAULT_HP);
			SetStatValue (StatEnum.MAX_FOOD, ParseObjects.instance.defaultValue.DEFAULT_FOOD);
			SetStatValue (StatEnum.MAX_OXYGEN, ParseObjects.instance.defaultValue.DEFAULT_OXYGEN);
			SetStatValue (StatEnum.ATTACK, 0);
			SetStatValue (StatEnum.SPEED, ParseObjects.instance.defaultValue.DEFAULT_ATTACK_SPEED);
			SetStatValue (StatEnum.RANGE, ParseObjects.instance.defaultValue.DEFAULT_ATTACK_RANGE);
			SetStatValue (StatEnum.DEFENSE, ParseObjects.instance.defaultValue.DEFAULT_DEFENSE);
		}

		public float GetStatValue(StatEnum stat)
		{
			float value = 0;
			switch (stat) {
			case StatEnum.HP:
				// A missing current value reads as the current maximum, which may itself be a
				// default, so a player with no stored value starts full.
				return playerStats.TryGetValue (stat, out value) ? value : GetStatValue (StatEnum.MAX_HP);
				break;
			case StatEnum.FOOD:
				return playerStats.TryGetValue (stat, out value) ? value : GetStatValue (StatEnum.MAX_FOOD);
				break;
			case StatEnum.OXYGEN:
				return playerStats.TryGetValue (stat, out value) ? value : GetStatValue (StatEnum.MAX_OXYGEN);
				break;
			case StatEnum.MAX_HP:
				return itemsStats.TryGetValue (stat, out value) ? value : ParseObjects.instance.defaultValue.DEFAULT_HP;
				break;
			case StatEnum.MAX_FOOD:
				return itemsStats.TryGetValue (stat, out value) ? value : ParseObjects.instance.defaultValue.DEFAULT_FOOD;
				break;
			case StatEnum.MAX_OXYGEN:
				return itemsStats.TryGetValue(stat, out value) ? value : ParseObjects.instance.defaultValue.DEFAULT_OXYGEN;
				break;
			case StatEnum.ATTACK:
				// Attack falls back to 0 here rather than to a configured default.
				return itemsStats.TryGetValue (stat, out value) ? value : 0;
				break;
			case StatEnum.SPEED:
				return itemsStats.TryGetValue (stat, out value) ? value : ParseObjects.instance.defaultValue.DEFAULT_ATTACK_SPEED;
				break;
			case StatEnum.RANGE:
				return itemsStats.TryGetValue (stat, out value) ? value : ParseObjects.instance.defaultValue.DEFAULT_ATTACK_RANGE;
				break;
			case StatEnum.DEFENSE:
				return itemsStats.TryGetValue (stat, out value) ? value : ParseObjects.instance.defaultValue.DEFAULT_DEFENSE;
				break;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Routes each stat to its dictionary; a stat listed in neither group is ignored.
		/// </summary>
		public void SetStatValue(StatEnum stat, float value)
		{
			switch (stat) {
			case StatEnum.HP:
			case StatEnum.FOOD:
			case StatEnum.OXYGEN:
				if (playerStats.ContainsKey (stat)) {
					playerStats [stat] = value;
				}
				else{
					playerStats.Add (stat, value);
				}
				break;
			case StatEnum.MAX_HP:
			case StatEnum.MAX_FOOD:
			case StatEnum.ATTACK:
			case StatEnum.SPEED:
			case StatEnum.RANGE:
			case StatEnum.DEFENSE:
			case StatEnum.MAX_OXYGEN:
				if (itemsStats.ContainsKey (stat)) {
					itemsStats [stat] = value;
				} else {
					itemsStats.Add (stat, value);
				}
				break;
			}
		}
		public void SetStats(Dictionary<StatEnum, float> newStats ){
			// Starting from defaults keeps bonuses from stacking across calls; each bonus is added
			// to the key's current value, for example default maximum HP plus a bonus of 20.
			SetDefault (); //Восстановление базовых значений
			foreach (StatEnum key in newStats.Keys) {
				float startValue = GetStatValue (key);
				startValue += newStats [key];
				SetStatValue (key, startValue);
			}
			// After the bonuses, an attack that truncates to zero or below is replaced by the
			// configured default attack.
			if ((int)GetStatValue (StatEnum.ATTACK) <= 0) { //если сильно ослаблен
				SetStatValue (StatEnum.ATTACK, ParseObjects.instance.defaultValue.DEFAULT_ATTACK);
			}
		}
		/// <summary>
		/// Merges the per-item results of CalculateStatsFromItem across every equipped item, using
		/// the same add-or-multiply rule.
		/// </summary>
		public Dictionary<StatEnum,float> CalculateStats(List<PlayerItemsTemplate> eqipItems){

			Dictionary<StatEnum,float> newStats = new Dictionary<StatEnum, float>();

			foreach (PlayerItemsTemplate playerItem in eqipItems) {
				Dictionary<StatEnum,float> newItemStats = CalculateStatsFromItem(eqipItems, playerItem);

				foreach (StatEnum stat in newItemStats.Keys) {
					AddValueInDict (newStats, stat, newItemStats [stat]);
				}
			}

			return newStats;
		}

		public float GetStatFromItem(List<PlayerItemsTemplate> eqipItems, PlayerItemsTemplate curItem, StatEnum stat){
			float value = 0;
			Dictionary<StatEnum,float> newItemStats = CalculateStatsFromItem (eqipItems, curItem);
			if (newItemStats.TryGetValue (stat, out value)) {
				return value;
			}
			return value;
		}

		/// <summary>
		/// Starts from the item's own stats, then applies stat modifiers from every equipped item,
		/// the current item included, whose modifier matches this item's weapon type or name.
		/// </summary>
		public Dictionary<StatEnum,float> CalculateStatsFromItem(List<PlayerItemsTemplate> eqipItems, PlayerItemsTemplate curItem){
			WeaponType weaponType = curItem.itemInfo.type;
			string itemName = curItem.itemInfo.itemName;

			Dictionary<StatEnum,float> newItemStats = new Dictionary<StatEnum, float>();
			if(curItem.itemInfo.stats != null)
            {
				foreach (ItemStat itemStat in curItem.itemInfo.stats) {
					AddValueInDict (newItemStats, itemStat.name, itemStat.value);
				}
			}

			foreach (PlayerItemsTemplate playerItem in eqipItems) {
				if (playerItem.itemInfo.stats_modify != null) {
					foreach (ItemStatModify itemStat in playerItem.itemInfo.stats_modify) {
						if (itemStat.CanModifyType (weaponType) || itemStat.CanModifyItem (itemName)) {
							AddValueInDict(newItemStats, itemStat.name, itemStat.value);
						}
					}
				}
			}

			return newItemStats;
		}

		/// <summary>
		/// A value whose magnitude is at most 1 acts as a multiplier and a larger one as an addend;
		/// a new key starts at 1 for a multiplier and at 0 for an addend. Example: adding 10 then
		/// 0.5 gives 0 + 10 = 10, then 10 * 0.5 = 5, while adding 0.5 first to an empty key gives 1
		/// * 0.5 = 0.5.
		/// </summary>
		private void AddValueInDict (Dictionary<StatEnum,float> dict, StatEnum name, float value) {
			if (!dict.ContainsKey (name)) {
				dict.Add (name, Mathf.Abs(value) <= 1f ? 1f : 0f);
			}
			dict [name] = Mathf.Abs(value) <= 1f ? dict [name] * value : dict [name] + value;
		}

		public override string ToString ()
		{
			string s = "Player stats /n";

			foreach(StatEnum st in itemsStats.Keys){
				s += string.Format ("{0} {1} /n", st, itemsStats[st]);
			}

			foreach (StatEnum st in playerStats.Keys) {
				s += string.Format ("{0} {1} /n", st, playerStats[st]);
			}

			return s;
		}
	}
}
