using System;
using System.Linq;
using System.Collections.Generic;
using Survival;
using SurvivalClient.EditorHelper;
using UnityEngine;

namespace SurvivalClient
{
	// Менеджер отвечает за ресурсы на карте
	public class ResourceManager
	{
		// Множитель шанса в зависимости от кол-ва выпадения ресурса
		float[] repeatChance = new float[] {
			1,
			0.9f,
			0.7f,
			1
		};

		// Лист с ресурсами, которые нужно удалить
		List<ResourceDespawed> despawnResource = new List<ResourceDespawed> ();

		// Словарь с ресурсами, в которых владельцем является игрок, КЛЮЧ - ид обьекта, ЗНАЧЕНИЕ - класс с временным кол-во тыкав и максимальным кол-вом тыков
		Dictionary<int, ResourcesTemplateAction> resourceAction = new Dictionary<int, ResourcesTemplateAction> ();

		public ResourceManager ()
		{
		}

		// Получить кол-во нажатий на ресурс для обьекта
		public ResourcesTemplateAction GetResourceCount (int objectUniqueId, ResourcesTemplate resourcesTemplate)
		{
			// если ресурс уже был добавлен в словарь, возвращаем число
			if (resourceAction.ContainsKey (objectUniqueId)) {
				return resourceAction [objectUniqueId];
			}

			// если ресурса нет в списке, генерим кол-во нажатий и добавляем в список
			if (isNotDespawned (objectUniqueId)) {
				// Unity's integer Range excludes the max, so count is at least count_min and below
				// count_max.
				int count = UnityEngine.Random.Range (resourcesTemplate.count_min, resourcesTemplate.count_max);
				ResourcesTemplateAction resourcesTemplateAction = new ResourcesTemplateAction (count);
				resourceAction.Add (objectUniqueId, resourcesTemplateAction);
				return resourcesTemplateAction;
			}
				
			// Despawned resources return null, which DoAction turns into false.
			return null;
		}

		// Находится ли ресурс в списке удаленных ресурсов?
		public bool isNotDespawned (int objectUniqueId)
		{
			// Linear scan over the despawn list on every new lookup.
			ResourceDespawed res = despawnResource.Find (r => r.id == objectUniqueId);

			return res == null ? true : false;
		}

		// нажатие на ресурс, уменьшаем кол-во клавиш на 1
		public bool DoAction (ResourcesTemplateAction action, string tag, float damage)
		{
			if (action == null) {
				return false;
			}
				
			// Damage is truncated, so a hit below 1 changes nothing. Count may drop below zero.
			action.count -= (int)damage;
			// кидаем эвент
			WorldEvents.AttackObjectPanel (Localization.GetText ("#" + tag), action.count, action.count_max);
			WorldEvents.AttackResource ();

			return true;
		}

		// проверка действия с ресурсом на удаление
		public bool CheckDespawn (int objectUniqueId, ResourcesTemplateAction action, ResourcesTemplate resourcesTemplate)
		{
			// Resources without the despawn flag keep their entry and can be hit past zero.
			if (action.count <= 0 && resourcesTemplate.despawn) {
				GenEventResourceDespawn (objectUniqueId);
				resourceAction.Remove (objectUniqueId);

				if (resourcesTemplate.respawn != 0) {
					// Respawn is measured on the player's statistic time, the same clock
					// CheckResources compares against.
					despawnResource.Add (new ResourceDespawed (
						objectUniqueId,
						MyPlayer.instance.statistic.time + resourcesTemplate.respawn
					));
				} else {
					// Zero time marks a permanent despawn; CheckResources never respawns it.
					despawnResource.Add (new ResourceDespawed (objectUniqueId, 0));
				}
				return true;
			}
			return false;
		}

		// добавление айтемов игроку во время удаления ресурса, в зависимости от оружия
		public static RouletteAwards AddItem (ResourcesTemplate resourcesTemplate, float attack)
		{
			RouletteAwards resCollection;
			float baseValue = resourcesTemplate.baseValue;
			RouletteAwards award = new RouletteAwards();

			if (resourcesTemplate.list != null) {
				// добавление из листа
				foreach (ResourcesAddItemList itemList in resourcesTemplate.list) {
					if(itemList != null){
                        resCollection = itemList.GetReward();
                        if(resCollection != null)
                        {
                            resCollection = CorrectAmount(resCollection, baseValue, attack);
                            award.AddAward(resCollection);
                        }					
					}
				}
			}

			// добавление рандомного айтема 
			 resCollection = resourcesTemplate.GetReward();
			if (resCollection != null) {
				resCollection = CorrectAmount (resCollection, baseValue, attack);
				award.AddAward (resCollection);
			}

			return award;
		}

		static RouletteAwards CorrectAmount(RouletteAwards reward, float baseValue, float attack) {
			// коректировка количества выпадения айтемов
			foreach (var item in reward.items)
				item.amount = item.amount > 0 || baseValue <= 0 ? item.amount : GetItemCount (baseValue, attack);

			foreach (var item in reward.moneys)
				item.amount = item.amount > 0 || baseValue <= 0 ? item.amount : GetItemCount (baseValue, attack);

			return reward;
		}

		/// <summary>
		/// Example: baseValue 20, attack 50 gives 2 guaranteed, then 50%, 30% and 10% chances of
		/// one more each, so 2 to 5 items.
		/// </summary>
		static int GetItemCount(float baseValue, float attack) {
			// попадаешь в те дпс значения, котрые описаны в ресурсах
			int c1 = (int)Mathf.Floor(attack / (baseValue));

			// с шансом прибавляешь 
			float c2 = Mathf.Max (0, (attack % ( baseValue)) / (baseValue) * 100);

			int c3 = GetCountWithChance (1, c2);

			// Adds one item per full 100 attack.
			int c4 = (int)Mathf.Floor(attack / 100);
			float c3_1 = Mathf.Max (0, (attack % 100) - (baseValue));
			int c3_2 = GetCountWithChance (1, c3_1);

			float c51  = Mathf.Max (0, (baseValue / 10) * (attack / 10));

			int c5 = GetCountWithChance (1, c51);

			return c1 + c3 + c4 + c3_2 + c5;
		}

		// эвент удаления ресурса
		private void GenEventResourceDespawn (int objectUniqueId)
		{
			Events.instance.Raise (new EventResourceDespawn (objectUniqueId));
		}

		public void CheckResources (long time)
		{
			// Union keeps the first entry per id, so entries already in this list win over loaded
			// ones with the same id.
			despawnResource = despawnResource
				.Union(ParseObjects.instance.DespawnedResources.despawnResource, new DespawnResourcesNameComparer())
				.ToList();
			
			// Walks backwards so RemoveAt does not skip the next entry.
			for (int i = despawnResource.Count - 1; i >= 0; i--) {
				if (despawnResource [i].time != 0 && despawnResource [i].time <= time) {
					EventResourceSpawn (despawnResource [i].id);
					despawnResource.RemoveAt (i);
				} else {
					// Entries not yet due are raised as despawned again on each check.
					EventResourceDespawn (despawnResource [i].id);
				}
			}
		}

		// эвент спава ресурса, если прошло определенное время
		private void EventResourceSpawn (int objectUniqueId)
		{
			Events.instance.Raise (new EventResourceSpawn (objectUniqueId));
		}

		// эвент отмены действия с ресурсом, если рассстояние до ресурса большое 
		private void EventResourceDespawn (int objectUniqueId)
		{
			Events.instance.Raise (new EventResourceDespawn (objectUniqueId));
		}

		// количество выпадения + рандом, в зависимости от шанса
		private static int GetCountWithChance (int count, float chance)
		{
			// Chance is a percentage: 0 still passes when rand is exactly 0, and 100 or more
			// always passes.
			float rand = UnityEngine.Random.Range (0f, 100f);
			 
			if (rand <= chance) {
				return count;
			} 
			return 0;
		}

		// список удаленных ресурсов
		public List<ResourceDespawed> GetDespawed ()
		{
			despawnResource = despawnResource
				.Union(ParseObjects.instance.DespawnedResources.despawnResource, new DespawnResourcesNameComparer())
				.ToList();


			return despawnResource;
		}

		public void SetDespawed (List<ResourceDespawed> despawed)
		{
			// The incoming list itself is filtered in place and then kept.
			despawnResource = RemoveType (despawed, 8);
		}

		// Коректировки айдишников ресурсов, пока в разработке и в разных пространствах
		public List<ResourceDespawed> RemoveType (List<ResourceDespawed> despawed, int type)
		{
			int MIN = SetUniqueIdResources.GetMinValue (type);
			int MAX = SetUniqueIdResources.GetMaxValue (type);
			int l = despawed.Count;

			// Backwards loop so removing an entry does not shift unchecked ones. Both bounds are
			// inclusive.
			for (int j = l; j > 0; j--) {
				ResourceDespawed d = despawed [j - 1];
				if (d.id >= MIN && d.id <= MAX) {
					despawed.RemoveAt (j - 1);

				}
			}

			return despawed;
		}
	}
}
