/*
 * Holds the one player-state object for the game, with its inventory, stats, skills, bag, pets,
 * buildings, chests, drop boxes, resource and animal tracking, and bed and death positions, and
 * routes gameplay actions through them. Item additions fill existing stacks before opening new
 * ones, whose object ids come from the pullItemId pool. Equipment changes end in UpdateStats,
 * which recomputes stats from equipped items while keeping HP, food and oxygen at the same
 * fraction of their maximums. Gathering and combat work out damage, apply it to the resource or
 * animal managers, grant rewards through AddItem and wear down equipped items. Save writes state
 * into ParseObjects.instance sections before handing it to SaveController, and Load reads those
 * sections back in a fixed order.
 */
using Survival;
using Survival.Incendent;
using Survival.Interface.Game.Sales;
using Survival.Save;
using System;
using System.Collections.Generic;
using System.Linq;
using SurvivalClient;
using UniRx;
using UnityEngine;

public class MyPlayer
{
    #region Singleton

    /// <summary>
    /// Backing field for the lazily created singleton. NewGame overwrites it directly with a fresh
    /// object.
    /// </summary>
    private static MyPlayer _instance;

    #endregion

    #region Player Stats

    /// <summary>
    /// Все предметы и вещи со ссылками
    /// </summary>
    public PlayerItemsColection items;
    /// <summary>
    /// Состояние игрока (Статистика)
    /// </summary>
    public PlayerStats stats;
    /// <summary>
    /// Состояние игрока (Умения)
    /// </summary>
    public PlayerSkills skills;
    /// <summary>
    /// Состояние игрока (Рюкзак)
    /// </summary>
    public Bag bag;
    /// <summary>
    /// Состояние ресурсов 
    /// </summary>
    public ResourceManager resources;
    /// <summary>
    /// Состояние животных 
    /// </summary>
    public AnimalsManager animals;
    /// <summary>
    /// Состояние ящиков с вещами
    /// </summary>
    public DropBoxManager dropBox;
    /// <summary>
    /// Контроллер всех сундуков
    /// </summary>
    public PlayerChestManager playerChest;
    /// <summary>
    /// Состояние построек
    /// </summary>
    public BuildingManager buildings;
    /// <summary>
    /// Активный питомец
    /// </summary>
    public PlayerPet pet;
    /// <summary>
    /// Коллекция питомцев
    /// </summary>
    public PlayerPetCollection petCollection;
    /// <summary>
    /// Позиция для загрузки
    /// </summary>
    public Vector3 savePosition;
    /// <summary>
    /// Позиция для загрузки
    /// </summary>
    public Quaternion saveRotation;
    /// <summary>
    /// Позиция куда себя выкинуло в последний раз
    /// </summary>
    public Vector3 bedPosition = Vector3.zero;
    /// <summary>
    /// Регион куда себя выкинуло в последний раз
    /// </summary>
    public string bedRegion = "Island_1";
    /// <summary>
    /// Позиция для загрузки кровати
    /// </summary>
    public Vector3 bedRegisterPosition = Vector3.zero;
    /// <summary>
    /// Позиция для телопортации при смерти
    /// </summary>
    public Vector3 diePosition = Vector3.zero;
    /// <summary>
    /// Регион для телопортации при смерти
    /// </summary>
    public string dieRegion = "Island_1";
    /// <summary>
    /// Уровень оработки
    /// </summary>
    public GameDifficult difficult;
    /// <summary>
    /// Counters for created and crafted items, kills, builds, damage, deaths and gathered
    /// resources. Load replaces it from the saved statistics, and SaveStatistics writes it back
    /// together with difficult.
    /// </summary>
    public PlayerStatistic statistic;
    /// <summary>
    /// AddItem checks its neadItem to advance the tutorial. Load replaces it with the saved
    /// tutorial.
    /// </summary>
    public TutorialManager tutorial = new TutorialManager();
    public EnumInteractionAction actionType;
    public GameObject WeaponEffect;

    #endregion

    #region Scene variables

    /// <summary>
    /// Records what the arms held before a quick swap. QuickUnEquipItem sets it on the first saving
    /// call, and QuickReturnItem reads it and resets it to NONE.
    /// </summary>
    private HandState handState;
    /// <summary>
    /// Object ids currently in use by inventory stacks. GetNewObjectId takes ids from it, ClearId
    /// releases them, UpdatePullItemId refills it from loaded items and DeleteItems empties it.
    /// </summary>
    public List<int> pullItemId = new List<int>();

    /// <summary>
    /// Setting the flag also passes the opposite value to WorldEvents.PlayerRotate, so player
    /// rotation is switched on only while no menu is open.
    /// </summary>
    public bool inMenu
    {
        get { return _inMenu; }
        set
        {
            _inMenu = value;
            WorldEvents.PlayerRotate(!value);
        }
    }

    /// <summary>
    /// The field starts true and is set directly, so constructing the object raises no PlayerRotate
    /// event.
    /// </summary>
    private bool _inMenu = true;
    /// <summary>
    /// Arm items stored by QuickUnEquipItem when a swap asks for them to be kept. QuickReturnItem
    /// re-equips them and then empties the list.
    /// </summary>
    private List<PlayerItemsTemplate> MainItems = new List<PlayerItemsTemplate>();

    #endregion

    #region Instance

    /// <summary>
    /// Builds every manager empty and then calls UpdateStats. UpdateStats comes last because it
    /// reads both stats and items, which must already exist.
    /// </summary>
    private MyPlayer()
    {
        items = new PlayerItemsColection();
        stats = new PlayerStats();
        skills = new PlayerSkills();
        bag = new Bag();
        pet = new PlayerPet();
        petCollection = new PlayerPetCollection();
        resources = new ResourceManager();
        animals = new AnimalsManager();
        dropBox = new DropBoxManager();
        playerChest = new PlayerChestManager();
        buildings = new BuildingManager();
        difficult = new GameDifficult();
        statistic = new PlayerStatistic();

        UpdateStats();
    }

    /// <summary>
    /// On first access this creates the object and only then calls MApplication.instance.Init.
    /// Because _instance is assigned before Init runs, any code inside Init that reads
    /// MyPlayer.instance gets this same object instead of creating a second one.
    /// </summary>
    public static MyPlayer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyPlayer();

                MApplication.instance.Init();
            }

            return _instance;
        }
    }

    #endregion

    #region Init Start items

    public void AddStartItems()
    {
    }

    /// <summary>
    /// Tutorial start kit. It goes through AddItemSilently, so none of the statistics, egg,
    /// tutorial-step or analytics work that AddItem performs is triggered.
    /// </summary>
    public void AddStartItemsTutorial()
    {
        AddItemSilently("Primal_Pickaxe", 1);
        AddItemSilently("Primal_Axe", 1);
        AddItemSilently("Blue_Lychee", 15);
    }

    #endregion

    #region Add Remove Items

    /// <summary>
    /// Resolves the template by id and delegates to the name-based capacity check.
    /// </summary>
    public bool CheckAddItem(int itemId, int itemCount)
    {
        var item = ParseObjects.instance.items.GetTemplate(itemId);
        return CheckAddItem(item.itemName, itemCount);
    }

    /// <summary>
    /// Simulates an add without changing anything. It first takes off what fits into existing
    /// stacks of the same name, then counts how many new stacks the rest needs, and accepts if the
    /// current stack count plus those new stacks fits in bag.size. Example with max_stack 10,
    /// stacks of 7 and 10, and adding 15: the first stack takes 3, leaving 12; the full stack takes
    /// 0; the remaining 12 need two new stacks, so 18 stacks in a 20-slot bag gives 20, which is
    /// true.
    /// </summary>
    public bool CheckAddItem(string itemName, int itemCount)
    {
        var itms = items.GetItemsWithName(itemName);

        foreach (var item in itms)
        {
            // Free room left in this stack, capped by what still has to be placed.
            var ic = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);
            itemCount -= ic;

            if (itemCount <= 0)
            {
                break;
            }
        }

        var inSlots = 0;
        var template = ParseObjects.instance.items.GetTemplate(itemName);
        // Each pass stands for one new stack holding up to max_stack units. Example: 25 units with
        // max_stack 10 give three passes.
        while (itemCount > 0)
        {
            var ic = Mathf.Min(itemCount, template.max_stack);
            itemCount -= ic;
            inSlots++;
        }

        // items.Items.Count counts stacks, not units, so capacity is measured in slots.
        if (items.Items.Count + inSlots <= bag.size)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds into existing stacks first, then opens new stacks of at most max_stack units, each with
    /// a fresh object id. It returns every stack it touched or created. Unless ignoreProgress is
    /// set, the creation is recorded in statistics before anything is added. This method does no
    /// bag-capacity check itself; the list-based overloads call CheckAddItem before calling it.
    /// </summary>
    public List<PlayerItemsTemplate> AddItem(string itemName, int itemCount, string place, bool ignoreProgress = false)
    {
        if (!ignoreProgress)
        {
            statistic.AddCreateDict(itemName, itemCount);
        }
        List<PlayerItemsTemplate> playerItemTemplates = new List<PlayerItemsTemplate>();
        var itms = items.GetItemsWithName(itemName);
        foreach (var item in itms)
        {
            var ic = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);

            // Full stacks give an ic of 0 and are skipped, so they are not reported among the
            // touched stacks.
            if (ic <= 0)
            {
                continue;
            }

            items.UpdateItemCount(item, item.itemCount + ic);

            itemCount -= ic;

            playerItemTemplates.Add(item);

            if (itemCount <= 0)
            {
                break;
            }
        }

        var template = ParseObjects.instance.items.GetTemplate(itemName);

        // For an unknown name, the method stops after the existing-stack pass. Any remainder is
        // not added, and only the stacks already touched are returned.
        if (template == null)
        {
            return playerItemTemplates;
        }

        while (itemCount > 0)
        {
            var ic = Mathf.Min(itemCount, template.max_stack);
            itemCount -= ic;

            var playerItem = items.AddItem(GetNewObjectId(), template.itemId, ic);

            playerItemTemplates.Add(playerItem);
        }

        // The first food added while no quick food is chosen becomes the current food on the food
        // panel.
        if (template.type == WeaponType.Food && PanelFood.instance.CurrentFood == null)
        {
            PanelFood.instance.SetCurrentFoodByName(template.itemName);
        }

        // For eggs, the NPC whose name appears inside the egg name is looked up. A collection
        // analytics event fires whenever the number of eggs held is at least that NPC's tame
        // count.
        if (template.type == WeaponType.Egg)
        {
            var dino = WhatDino(template.itemName);
            if (dino != null)
            {
                if (items.GetItemsCountWithName(itemName) >= dino.tame.count)
                {
                    MyAnalytics.DinoCollected(dino.name);
                }
            }
        }

        // Completes the tutorial step once the total held count reaches the required amount.
        // neadItem is cleared before the step advances, so later adds of the same item do not fire
        // the step again.
        if (tutorial.neadItem != null && tutorial.neadItem.name == itemName && items.GetItemsCountWithName(itemName) >= tutorial.neadItem.count)
        {
            tutorial.neadItem = null;
            WorldEvents.TutorialNextStep();
        }

        MyAnalytics.AddItem(itemName, place);

        return playerItemTemplates;
    }

    /// <summary>
    /// Linear search that returns the first NPC whose name is a substring of the egg name, so NPC
    /// order decides between overlapping names. Returns null when nothing matches.
    /// </summary>
    private NPCTemplate WhatDino(string eggName)
    {
        NPCTemplate[] dinos = ParseObjects.instance.npcs.NPCs;
        for (int i = 0; i < dinos.Length; i++)
        {
            if (eggName.Contains(dinos[i].name))
            {
                return dinos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Converts resource drops into save records and sends them down the capacity-checked path. A
    /// null list is ignored.
    /// </summary>
    public void AddItem(List<ResourceAddItem> listItems, string place, bool ignoreProgress = false)
    {
        if (listItems == null)
        {
            return;
        }

        AddItem(PlayerItemsColection.ItemFoSave(listItems), place, ignoreProgress);
    }

    /// <summary>
    /// Wraps a single record in a list, so it gets the same capacity check and the same overflow
    /// drop.
    /// </summary>
    public void AddItem(SavePlayerItems listItems, string place, bool ignoreProgress = false)
    {
        var items = new List<SavePlayerItems>();
        items.Add(listItems);
        AddItem(items, place, ignoreProgress);
    }

    /// <summary>
    /// Adds each record only if CheckAddItem says it fits; records that do not fit are collected
    /// for dropping. Each record is checked against the inventory as already grown by the records
    /// before it, so a later record can overflow even when an earlier one fitted.
    /// </summary>
    public void AddItem(List<SavePlayerItems> listItems, string place, bool ignoreProgress = false)
    {
        if (listItems == null)
        {
            return;
        }

        var dropList = new List<SavePlayerItems>();
        for (var i = 0; i < listItems.Count; i++)
        {
            var add = CheckAddItem(listItems[i].itemTemplateId, listItems[i].itemCount);
            if (add)
            {
                var list = AddItem(listItems[i].itemName, listItems[i].itemCount, place, ignoreProgress);

                //refubrish item
                if (listItems[i].itemCount == 1 && list[0].itemCount == 1 && list[0].itemInfo.is_for_equip)
                {
                    // When one equippable unit ends up alone in the first returned stack, that
                    // stack takes the durability carried in the record, so stored wear is kept
                    // after pickup.
                    items.UpdateItem(list[0], 1, listItems[i].itemDurability, false);
                }
            }
            else
            {
                dropList.Add(listItems[i]);
            }
        }

        // All overflow is dropped into the world in one batch, and the inventory-full message is
        // shown once.
        if (dropList.Count > 0)
        {
            WorldEvents.PlayerDropItem(dropList);
            WorldEvents.SystemMsg(Localization.GetText("#InventoryIsFull"));
        }
    }

    /// <summary>
    /// Currency awards go straight to Balance. Item awards are routed through the shop-item
    /// overload.
    /// </summary>
    public void AddItem(RouletteAwards awards, string place, bool ignoreProgress = false)
    {
        for (var i = 0; i < awards.moneys.Count; i++)
        {
            Balance.Add(awards.moneys[i].currency, awards.moneys[i].amount);
            MyAnalytics.AddCurrency(awards.moneys, "Resources");
        }

        AddItem(awards.items.ToArray(), place, ignoreProgress);
    }

    /// <summary>
    /// Null or empty arrays do nothing. Each entry becomes its own save record and gets its own
    /// capacity check, so one entry can be dropped while the others are kept.
    /// </summary>
    public void AddItem(ShopTemplateActionsItems[] add_item, string place, bool ignoreProgress = false)
    {
        if (add_item == null || add_item.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < add_item.Length; i++)
        {
            var itemName = add_item[i].name;
            var itemCount = add_item[i].amount;
            AddItem(PlayerItemsColection.ItemFoSave(itemName, itemCount), place, ignoreProgress);
        }
    }

    /// <summary>
    /// Uses the same stacking as AddItem, but records no statistics or analytics, runs no egg or
    /// tutorial checks, creates new stacks through items.AddItemSilently and returns nothing. The
    /// quick-food check still runs.
    /// </summary>
    public void AddItemSilently(string itemName, int itemCount)
    {
        var itm = new List<PlayerItemsTemplate>();
        var itms = items.GetItemsWithName(itemName);
        foreach (var item in itms)
        {
            var ic = Mathf.Min(itemCount, item.itemInfo.max_stack - item.itemCount);

            if (ic <= 0)
            {
                continue;
            }
            items.UpdateItemCount(item, item.itemCount + ic);

            itemCount -= ic;

            itm.Add(item);

            if (itemCount <= 0)
            {
                break;
            }
        }

        var template = ParseObjects.instance.items.GetTemplate(itemName);

        if (template == null)
        {
            return;
        }

        while (itemCount > 0)
        {
            var ic = Mathf.Min(itemCount, template.max_stack);
            itemCount -= ic;

            var playerItem = items.AddItemSilently(GetNewObjectId(), template.itemId, ic);

            itm.Add(playerItem);
        }

        if (template.type == WeaponType.Food && PanelFood.instance.CurrentFood == null)
        {
            PanelFood.instance.SetCurrentFoodByName(template.itemName);
        }
    }

    #endregion

    #region Action Items

    /// <summary>
    /// Applies the item's HP and FOOD actions to the player and ignores any other stat. It then
    /// takes one unit off the stack and deletes the stack when it reaches zero.
    /// </summary>
    public void UseItem(PlayerItemsTemplate item)
    {
        var action = item.itemInfo.actions;
        for (int i = 0; i < action.Length; i++)
        {
            switch (action[i].stat)
            {
                case StatEnum.HP:
                    // "use_item" is passed as the cause, which AddHP forwards to death analytics
                    // if this use kills the player.
                    AddHP("use_item", action[i].value);
                    break;
                case StatEnum.FOOD:
                    AddFood(action[i].value);
                    break;
            }
        }
        var newCount = item.itemCount;
        newCount--;
        items.UpdateItemCount(item, newCount);

        if (newCount <= 0)
        {
            items.DeleteItem(item);
        }

        PlayerSound.EatItem();
    }

    /// <summary>
    /// Pet feeding. Only FOOD actions apply, and their values go to the pet's HP. One unit is
    /// consumed and an empty stack is deleted, the same way as in UseItem.
    /// </summary>
    public void UseItemPet(PlayerItemsTemplate item)
    {
        PlayerSound.EatingDino();

        var action = item.itemInfo.actions;
        for (int i = 0; i < action.Length; i++)
        {
            switch (action[i].stat)
            {
                case StatEnum.FOOD:
                    pet.AddHP(action[i].value);
                    break;
            }
        }
        var newCount = item.itemCount;
        newCount--;
        items.UpdateItemCount(item, newCount);

        if (newCount <= 0)
        {
            items.DeleteItem(item);
        }

        PlayerSound.EatItem();
    }

    /// <summary>
    /// Toggles the equip state of equippable items and consumes usable ones. An item with both
    /// flags is toggled and then used. A null item or a null itemInfo does nothing.
    /// </summary>
    public void ActionItem(PlayerItemsTemplate itemTemplate)
    {
        if (itemTemplate == null || itemTemplate.itemInfo == null)
        {
            return;
        }
        if (itemTemplate.itemInfo.is_for_equip)
        {
            MyAnalytics.EquipItem(itemTemplate.itemInfo.itemName);
            EquipItem(itemTemplate, !itemTemplate.isEquipped);
        }
        if (itemTemplate.itemInfo.properties.is_for_use)
        {
            UseItem(itemTemplate);
        }
    }

    /// <summary>
    /// Resolves the template by id and removes by name.
    /// </summary>
    public void DeleteItem(int itemId, int itemCount)
    {
        ItemTemplate itemTemplate = ParseObjects.instance.items.GetTemplate(itemId);
        DeleteItem(itemTemplate.itemName, itemCount);
    }

    /// <summary>
    /// Removes units across stacks in the order set by PlayerItemsTemplate.CompareTo. Stacks that
    /// are used up are deleted and their ids released, and the last stack touched is reduced.
    /// Example: with stacks sorted as 3 and then 10, removing 5 deletes the 3-stack and leaves 8 in
    /// the other. If fewer units are held than asked for, every matching stack is removed and an
    /// error is logged.
    /// </summary>
    public void DeleteItem(string itemName, int itemCount)
    {
        var itms = items.GetItemsWithName(itemName);

        itms.Sort((v1, v2) => v1.CompareTo(v2));

        foreach (PlayerItemsTemplate itm in itms)
        {
            var count = Mathf.Min(itm.itemCount, itemCount);

            if (count == itm.itemCount)
            {
                ClearId(itm.itemObjectId);
                items.DeleteItem(itm);
            }
            else
            {
                items.UpdateItem(itm.itemObjectId, (itm.itemCount - count), itm.itemDurability, itm.isEquipped);
            }

            itemCount -= count;

            if (itemCount <= 0)
            {
                return;
            }
        }

        MyDebug.LogError(string.Format("Item not remove: {0}", itemName));
    }

    /// <summary>
    /// An equipped item is unequipped first, so UpdateStats drops its bonuses before the item
    /// leaves the inventory. Its object id is then released.
    /// </summary>
    public void DeleteItem(PlayerItemsTemplate item)
    {
        if (item.isEquipped)
        {
            items.UpdateItemEquipped(item, false);
            UpdateStats();
        }

        ClearId(item.itemObjectId);
        items.DeleteItem(item);
    }

    /// <summary>
    /// Empties the inventory and the id pool together, so new ids start again from 1.
    /// </summary>
    public void DeleteItems()
    {
        items.Clear();
        pullItemId.Clear();
    }

    public void DeleteNotEqip()
    {
        items.DeleteNotEqip();
    }

    /// <summary>
    /// Removes each ingredient amount multiplied by mul, then adds product_item_count * mul of the
    /// recipe result through the capacity-checked path. Ingredients are removed first, so the slots
    /// they free can hold the product, and any overflow is dropped. Example: 2 wood per craft with
    /// a product count of 1 and mul 3 removes 6 wood and adds 3 products.
    /// </summary>
    public void CraftItem(RecipeTemplate recipe, int mul)
    {
        foreach (Ingredients ing in recipe.ingredient)
        {
            DeleteItem(ing.item_name, ing.item_count * mul);
        }

        var count = recipe.product_item_count * mul;
        AddItem(PlayerItemsColection.ItemFoSave(recipe.recipe_name, count), "Craft");
        statistic.AddCraftItem(recipe.recipe_name, count);
        MyAnalytics.CraftRecipeCraft(recipe.recipe_name);
    }

    /// <summary>
    /// Returns a free object id and marks it as used. An empty pool gives 1. Otherwise the pool is
    /// sorted, and the first gap yields the number just above its lower neighbour; with no gap the
    /// result is the largest id plus 1. Examples: [1,2,5] gives 3, and [1,2,3] gives 4.
    /// </summary>
    private int GetNewObjectId()
    {
        if (pullItemId.Count == 0)
        {
            pullItemId.Add(1);
            return pullItemId[pullItemId.Count - 1];
        }

        pullItemId.Sort((v1, v2) => v1.CompareTo(v2));

        for (int i = 0; i < pullItemId.Count - 1; i++)
        {
            if (pullItemId[i + 1] - pullItemId[i] > 1)
            {
                pullItemId.Add(pullItemId[i] + 1);
                return pullItemId[pullItemId.Count - 1];
            }
        }

        pullItemId.Add(pullItemId[pullItemId.Count - 1] + 1);
        return pullItemId[pullItemId.Count - 1];
    }
    /// <summary>
    /// List.Remove drops only the first occurrence of the id.
    /// </summary>
    private void ClearId(int id)
    {
        pullItemId.Remove(id);
    }

    /// <summary>
    /// Marks each loaded stack's object id as used, so new ids do not collide with them. It appends
    /// to the pool without clearing it first.
    /// </summary>
    private void UpdatePullItemId()
    {
        items.Items.ForEach(item => { pullItemId.Add(item.itemObjectId); });
    }

    #endregion

    #region Drop Items

    /// <summary>
    /// The drop list is built from the inventory before DeleteItems clears it. An empty inventory
    /// does nothing.
    /// </summary>
    public void DropAll()
    {
        if (items.Items.Count <= 0)
        {
            return;
        }
        WorldEvents.PlayerDropItem(items.GetListForSave());
        DeleteItems();
    }

    /// <summary>
    /// Raises the drop event for records of every unequipped stack. This method does not remove
    /// those stacks; DeleteNotEqip does that.
    /// </summary>
    public void DropNotEqip()
    {
        if (items.Items.Count <= 0)
        {
            return;
        }
        var list = PlayerItemsColection.ItemFoSave(items.GetItemsUneqip());

        WorldEvents.PlayerDropItem(list);
    }

    /// <summary>
    /// Only raises the drop event for a record of this stack. Removing the stack from the inventory
    /// is up to the caller.
    /// </summary>
    public void DropItem(PlayerItemsTemplate item)
    {
        if (item == null)
        {
            return;
        }
        var itemList = new List<SavePlayerItems>();
        itemList.Add(PlayerItemsColection.ItemFoSave(item));
        WorldEvents.PlayerDropItem(itemList);
    }

    #endregion

    #region DropBox

    /// <summary>
    /// Copies the chosen records first, so removing them from box.items does not change the
    /// collection being looped over, even when the caller passed box.items itself. The records are
    /// then added, with overflow dropped, and the manager checks whether the box should be
    /// destroyed.
    /// </summary>
    public void GetDropBox(DropBox box, List<SavePlayerItems> Items)
    {
        var newList = new List<SavePlayerItems>();
        newList.AddRange(Items);
        foreach (var item in newList)
        {
            box.items.Remove(item);
        }
        AddItem(newList, "DropBox");
        dropBox.CheckDestroy(box);
    }
    #endregion

    #region Equip Items

    //stats
    public void EquipItem(PlayerItemsTemplate item, bool idEqip)
    {
        //если одеваем на левую то снимаем левую
        UnEquipItem(item.itemInfo.slot, false);

        // если одеваем двуручное то снимаем два
        if (idEqip && item.itemInfo.slot == EquipedSlot.BothArm)
        {
            // Equipping a two-handed item clears both single-arm slots.
            UnEquipItem(EquipedSlot.RightArm, false);
            UnEquipItem(EquipedSlot.LeftArm, false);
        }
        if (idEqip)
        {
            // Equipping a one-handed item while a two-handed item is worn removes the two-handed
            // one.
            if ((item.itemInfo.slot == EquipedSlot.RightArm || item.itemInfo.slot == EquipedSlot.LeftArm) &&
                items.GetItemInSlotEqiped(EquipedSlot.BothArm))
            {
                UnEquipItem(EquipedSlot.BothArm, false);
            }
        }

        // Every unequip above passes false, so stats are recalculated only once, here, after the
        // final equip state is set.
        items.UpdateItemEquipped(item, idEqip);
        UpdateStats();
    }

    /// <summary>
    /// Unequips every equipped item whose slot equals slotName. Passing updateStat false lets
    /// callers batch several changes before a single recalculation.
    /// </summary>
    public void UnEquipItem(EquipedSlot slotName, bool updateStat = true)
    {
        List<PlayerItemsTemplate> items = this.items.GetItemsEqip();
        foreach (var item in items)
        {
            if (item.itemInfo.slot == slotName)
            {
                this.items.UpdateItemEquipped(item, false);
            }
        }
        if (updateStat)
        {
            UpdateStats();
        }
    }

    /// <summary>
    /// Runs EquipItem again on every equipped arm item, which re-applies the slot rules and
    /// recomputes stats.
    /// </summary>
    public void ReEquipWeapons()
    {
        var weapons = items.GetItemsEqip().Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm || itm.itemInfo.slot == EquipedSlot.RightArm || itm.itemInfo.slot == EquipedSlot.BothArm).ToList();
        foreach (var weapon in weapons)
        {
            EquipItem(weapon, true);
        }
    }

    /// <summary>
    /// Only raises the no-animation equip event for each equipped arm item. Equip state and stats
    /// are left as they are.
    /// </summary>
    public void ReEquipWeaponsNoAnimation()
    {
        var weapons = items.GetItemsEqip().Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm || itm.itemInfo.slot == EquipedSlot.RightArm || itm.itemInfo.slot == EquipedSlot.BothArm).ToList();
        foreach (var weapon in weapons)
        {
            WorldEvents.ItemEqipNoAnimation(weapon);
        }
    }

    /// <summary>
    /// If any equipped item is named "Torch", the left-arm slot is cleared and stats are
    /// recalculated.
    /// </summary>
    public void UnEquipTorch()
    {
        var weapons = items.GetItemsEqip().Find(itm => itm.itemInfo.itemName == "Torch");
        if (weapons != null)
        {
            UnEquipItem(EquipedSlot.LeftArm);
        }
    }

    public void DiasbleWeaponInWater()
    {
        var weapons = items.GetItemsEqip().Where(itm => itm.itemInfo.slot == EquipedSlot.LeftArm || itm.itemInfo.slot == EquipedSlot.RightArm || itm.itemInfo.slot == EquipedSlot.BothArm).ToList();
    }

    //quick Merge
    public void QuickEquipItem(PlayerItemsTemplate item, bool idEqip = true, bool isSaveItem = true)
    {
        if (item != null)
        {
            // Quick-unequips arm items in the new item's slot, or in the right arm when item is
            // null. isSaveItem lets the first call of a swap remember what the arms held.
            QuickUnEquipItem(false, isSaveItem, item.itemInfo.slot);
        }
        else
        {
            QuickUnEquipItem(false, isSaveItem);
        }

        // Only a non-null item is quick-equipped, but stats are recalculated in either case.
        if (item != null)
        {
            items.UpdateQuickItemEquipped(item, idEqip);
        }
        UpdateStats();
    }

    /// <summary>
    /// Clears the quick-equip flag on arm items in the given slot, or on every arm item when slot
    /// is BothArm. With IsSaveItem, on the first call of a swap (nothing stored and the state NONE)
    /// it records EMPTY when no arm items were found, or FULL together with every arm item read
    /// before the flags were cleared, not only those in the slot.
    /// </summary>
    public void QuickUnEquipItem(bool updateStat = true, bool IsSaveItem = false, EquipedSlot slot = EquipedSlot.RightArm)
    {
        List<PlayerItemsTemplate> items = this.items.GetItemsEqipOnArms();
        foreach (var item in items)
        {
            if (item.itemInfo.slot == slot || slot == EquipedSlot.BothArm)
            {
                this.items.UpdateQuickItemEquipped(item, false);
            }
        }

        if (IsSaveItem && MainItems.Count == 0 && handState == HandState.NONE)
        {
            if (items.Count == 0)
            {
                handState = HandState.EMPTY;
            }
            else
            {
                handState = HandState.FULL;
                MainItems = items;
            }
        }
        if (updateStat)
        {
            UpdateStats();
        }
    }

    /// <summary>
    /// Restores the state from before the swap. Stored items are quick-equipped again with
    /// isSaveItem false, so nothing is stored a second time; if the arms were empty, the right arm
    /// is cleared. handState then returns to NONE, so the next swap records afresh.
    /// </summary>
    public void QuickReturnItem()
    {
        if (MainItems.Count > 0)
        {
            foreach (var item in MainItems)
            {
                QuickEquipItem(item, true, false);
            }
            MainItems.Clear();
        }

        else if (handState == HandState.EMPTY)
        {
            QuickUnEquipItem(false);
        }
        handState = HandState.NONE;
    }

    /// <summary>
    /// Unequips everything and recalculates stats once at the end.
    /// </summary>
    public void UnEquipAll()
    {
        List<PlayerItemsTemplate> items = this.items.GetItemsEqip();
        foreach (var item in items)
        {
            this.items.UpdateItemEquipped(item, false);
        }
        UpdateStats();
    }

    /// <summary>
    /// Recomputes stats from items equipped in the listed slots and keeps each current value at the
    /// same fraction of its new maximum, then notifies the HP, food, oxygen and speed displays.
    /// Example: HP 50 of 100, and armour raising MAX_HP to 150, gives a fraction of 0.5 and a new
    /// HP of 75. Slots outside this list, such as Quiver, add nothing here.
    /// </summary>
    public void UpdateStats()
    {
        //Сохраняем процент статов, чтоб после увеличения максимума
        //стат не оставался на прошлом уровне в процентном соотношении
        //с обновлением текущего. 
        EquipedSlot[] slots = new EquipedSlot[] {
            EquipedSlot.LeftArm,
            EquipedSlot.RightArm,
            EquipedSlot.BothArm,
            EquipedSlot.Head,
            EquipedSlot.Head2,
            EquipedSlot.Body,
            EquipedSlot.HightLeg,
            EquipedSlot.BottomLeg
        };

        // The fractions must be taken before SetStats, because SetStats changes the maximums they
        // are measured against.
        float hp = stats.GetStatValue(StatEnum.HP) / stats.GetStatValue(StatEnum.MAX_HP);
        float food = stats.GetStatValue(StatEnum.FOOD) / stats.GetStatValue(StatEnum.MAX_FOOD);
        float oxygen = stats.GetStatValue(StatEnum.OXYGEN) / stats.GetStatValue(StatEnum.MAX_OXYGEN);

        List<PlayerItemsTemplate> items = this.items.GetItemsEqip(slots);
        Dictionary<StatEnum, float> newStats = this.stats.CalculateStats(items);
        this.stats.SetStats(newStats);

        this.stats.SetStatValue(StatEnum.HP, this.stats.GetStatValue(StatEnum.MAX_HP) * hp);
        this.stats.SetStatValue(StatEnum.FOOD, this.stats.GetStatValue(StatEnum.MAX_FOOD) * food);
        this.stats.SetStatValue(StatEnum.OXYGEN, this.stats.GetStatValue(StatEnum.MAX_OXYGEN) * oxygen);

        WorldEvents.UpdateHP();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateOxygen();
        WorldEvents.UpdateSpeedBtn();
    }

    /// <summary>
    /// Stat value that the items in a single slot give on their own, or 0 when none of them gives
    /// that stat.
    /// </summary>
    public float GetStatsInEquipedSlot(EquipedSlot slot, StatEnum stat)
    {
        List<PlayerItemsTemplate> items = this.items.GetItemsEqip(new EquipedSlot[] { slot });
        Dictionary<StatEnum, float> stats = this.stats.CalculateStats(items);
        return stats.ContainsKey(stat) ? stats[stat] : 0;
    }

    /// <summary>
    /// Wears each equipped armour piece in proportion to its share of the total defence: damage
    /// times slot defence divided by player defence, at least 1, truncated to an int. Example: 20
    /// damage, slot defence 5 and total defence 25 take 4 durability. A piece reaching zero is
    /// unequipped and removed, and another stack with the same name is equipped in its place if one
    /// exists.
    /// </summary>
    public void UpdateDurability(float damage)
    {
        List<PlayerItemsTemplate> EquipedItems = items.GetItemsEqip();

        var playerDefence = stats.GetStatValue(StatEnum.DEFENSE);

        foreach (var item in EquipedItems)
        {
            // Only item types in the global armor list are worn here; weapons are handled by
            // UpdateDurabilityWeapon.
            if (!ParseObjects.instance.items.Properties.ContainsInList(ItemGlobalPropertiesListType.armor, item.itemInfo.type))
            {
                continue;
            }
            var defenceInSlot = GetStatsInEquipedSlot(item.itemInfo.slot, StatEnum.DEFENSE);

            var itemDurability = item.itemDurability;

            var durabilityReduction = damage * (defenceInSlot / playerDefence);

            if (durabilityReduction < 1f)
            {
                durabilityReduction = 1f;
            }

            itemDurability -= (int)durabilityReduction;

            items.UpdateItemDurability(item, itemDurability);

            // Only items whose template durability is positive are removed when their durability
            // reaches zero.
            if (itemDurability <= 0 && item.itemInfo.durability > 0)
            {
                var itemName = item.itemInfo.itemName;
                EquipItem(item, false);
                items.DeleteItem(item);

                var otherItem = items.GetItemWithName(itemName);
                if (otherItem != null)
                {
                    EquipItem(otherItem, true);
                }
            }
        }
    }

    /// <summary>
    /// Weapon wear. fullDamage equals damage, so the reduction works out to the weapon's own attack
    /// value, raised to at least 1 and truncated. Example: 12 damage with a weapon attack of 8
    /// takes 8 durability. A broken weapon is reported to analytics, removed, and replaced by
    /// another stack with the same name if one exists.
    /// </summary>
    public void UpdateDurabilityWeapon(float damage, EquipedSlot[] inSlots)
    {
        var fullDamage = damage;

        List<PlayerItemsTemplate> EquipedItems = items.GetItemsEqip(inSlots);

        foreach (var item in EquipedItems)
        {
            var weaponAttack = item.itemInfo.getStatValue(StatEnum.ATTACK);

            var itemDurability = item.itemDurability;

            var durabilityReduction = damage * (weaponAttack / fullDamage);

            if (durabilityReduction < 1f)
            {
                durabilityReduction = 1f;
            }

            itemDurability -= (int)durabilityReduction;

            items.UpdateItemDurability(item, itemDurability);

            if (itemDurability <= 0 && item.itemInfo.durability > 0)
            {
                var itemName = item.itemInfo.itemName;
                EquipItem(item, false);
                MyAnalytics.BrokeItem(item.itemInfo.itemName);
                items.DeleteItem(item);

                var otherItem = items.GetItemWithName(itemName);
                if (otherItem != null)
                {
                    EquipItem(otherItem, true);
                }
            }
        }
    }

    /// <summary>
    /// Wears the two-handed item by the truncated average of its attack and the quiver item's
    /// attack. Example: a bow with attack 10 and arrows with attack 5 lose 7. Both slots must hold
    /// an item when this is called.
    /// </summary>
    public void UpdateDurabilityShoot()
    {
        PlayerItemsTemplate Bow = items.GetItemInSlot(EquipedSlot.BothArm);
        PlayerItemsTemplate Arrow = items.GetItemInSlot(EquipedSlot.Quiver);

        int durabilityReduction = (int)((Bow.itemInfo.getStatValue(StatEnum.ATTACK) + Arrow.itemInfo.getStatValue(StatEnum.ATTACK)) / 2);

        items.UpdateItemDurability(Bow, Bow.itemDurability - durabilityReduction);
    }
    #endregion

    #region Bag

    /// <summary>
    /// Buys one bag cell when gold covers bag.cost. The spend is logged with the cost before the
    /// balance changes, and the purchase is logged with the new bag size.
    /// </summary>
    public bool BuyBag()
    {
        if (Balance.golds < bag.cost)
        {
            return false;
        }
        MyAnalytics.SpendCurrency(Currency.GOLD, bag.cost, "Inventory", string.Empty);
        Balance.golds -= bag.cost;
        bag.AddNewCell();
        MyAnalytics.Purchase("New Inventory slot", bag.size.ToString());
        return true;
    }

    #endregion

    #region Resources Actions
    /// <summary>
    /// Tool gathering needs the main-arm item's type to match the resource type. Empty hands return
    /// false.
    /// </summary>
    public bool CanGatherWithWeapon(ResourcesTemplate resourcesTemplate)
    {
        PlayerItemsTemplate mainItem = items.GetItemInMainArm();
        return mainItem != null && mainItem.itemInfo.type == resourcesTemplate.type;
    }

    /// <summary>
    /// For hp-type resources, a matching main-arm tool sets damage to its attack, plus the left-arm
    /// attack when that item matches too, and marks those slots for wear. Otherwise damage is the
    /// player's attack truncated; if either arm holds something, it is scaled by the global weapon
    /// K and all three arm slots are marked for wear. Other resource types use damage 1. Example:
    /// main attack 6 and matching left attack 4 give 10.
    /// </summary>
    public void ResourceGather(UniqueObject uniqueObject, ResourcesTemplate resourcesTemplate)
    {
        float damage = 1f;
        List<EquipedSlot> equipedSlots = new List<EquipedSlot>();
        PlayerItemsTemplate mainItem = items.GetItemInMainArm();
        PlayerItemsTemplate leftItem = items.GetItemInLeftArm();
        if (resourcesTemplate.type_hp == ResourcesTypeHP.hp)
        {
            if (mainItem != null && mainItem.itemInfo.type == resourcesTemplate.type)
            {
                if (mainItem.itemInfo.type == resourcesTemplate.type)
                {
                    equipedSlots.Add(mainItem.itemInfo.slot);
                    damage = mainItem.itemInfo.getStatValue(StatEnum.ATTACK);
                    if (leftItem != null && leftItem.itemInfo.type == resourcesTemplate.type)
                    {
                        equipedSlots.Add(leftItem.itemInfo.slot);
                        damage += leftItem.itemInfo.getStatValue(StatEnum.ATTACK);
                    }
                }
            }
            else
            {
                damage = (int)stats.GetStatValue(StatEnum.ATTACK);
                if (leftItem != null || mainItem != null)
                {
                    damage = (int)(damage * ParseObjects.instance.items.Properties.GetK(ItemGlobalPropertiesListType.weapon));
                    equipedSlots = new List<EquipedSlot>() { EquipedSlot.BothArm, EquipedSlot.LeftArm, EquipedSlot.RightArm };
                }
            }
        }

        // Damage is never below 1 when it is applied to the resource.
        if (damage < 1f)
        {
            damage = 1f;
        }

        // Resource state is looked up by the object's unique id. Rewards, despawn handling and
        // wear happen only when DoAction returns true.
        ResourcesTemplateAction resource = resources.GetResourceCount(uniqueObject.uniqueId, resourcesTemplate);
        if (resources.DoAction(resource, resourcesTemplate.name, damage))
        {
            string weaponName;
            WeaponType weaponType;
            if (mainItem == null)
            {
                weaponName = "Fist";
                weaponType = WeaponType.Hand;
            }
            else
            {
                weaponName = mainItem.itemInfo.itemName;
                weaponType = mainItem.itemInfo.type;
            }

            // Rewards are computed from the template and the damage. Currencies go to the balance,
            // and item overflow is dropped.
            RouletteAwards addItem = ResourceManager.AddItem(resourcesTemplate, damage);
            AddItem(addItem, "World");

            // On despawn, collection progress is checked, an interstitial is requested and the
            // gather is counted in statistics.
            if (resources.CheckDespawn(uniqueObject.uniqueId, resource, resourcesTemplate))
            {
                CollectingController.instance.CheckCollection(uniqueObject);
                MyAppodeal.showInterstitial("RewardInterstitional");

                statistic.AddResources(uniqueObject.typeId);
            }

            if (equipedSlots.Count > 0)
            {
                // Wear is applied with the same damage that was dealt to the resource.
                UpdateDurabilityWeapon(damage, equipedSlots.ToArray());
            }
        }
    }

    #endregion

    #region Attack Actions

    /// <summary>
    /// Forwards only objects tagged "Animals" that carry a UniqueObject. itemName and petName are
    /// passed through unchanged.
    /// </summary>
    public void Attack(Transform attackedObject, float damage, string itemName = "", string petName = "")
    {
        if (attackedObject == null)
        {
            return;
        }

        if (attackedObject.tag.CompareTo("Animals") != 0)
        {
            return;
        }

        var uniqueObject = attackedObject.GetComponent<UniqueObject>();

        if (uniqueObject == null)
        {
            return;
        }

        AttackAnimals(uniqueObject, damage, itemName, petName);
    }

    /// <summary>
    /// Melee attack using the player's attack stat, raised to at least 1. That same damage then
    /// wears all three arm slots.
    /// </summary>
    public void PlayerAttackAnimals(UniqueObject uniqueObject)
    {
        var damage = stats.GetStatValue(StatEnum.ATTACK);

        if (damage < 1f)
        {
            damage = 1f;
        }

        AttackAnimals(uniqueObject, damage);

        {
            EquipedSlot[] equipedSlots = new EquipedSlot[] { EquipedSlot.BothArm, EquipedSlot.LeftArm, EquipedSlot.RightArm };
            UpdateDurabilityWeapon(damage, equipedSlots);
        }
    }

    /// <summary>
    /// Looks up the animal by its unique and type ids and ignores unknown ones. It applies damage
    /// and updates the attack panel with the remaining HP. On a kill it counts the kill, removes
    /// the animal and builds the template awards plus the per-animal award.
    /// </summary>
    public void AttackAnimals(UniqueObject uniqueObject, float damage, string itemName = "", string petName = "")
    {
        if (uniqueObject == null)
        {
            return;
        }

        var animal = animals.GetAnimal(uniqueObject.uniqueId, uniqueObject.typeId);

        if (animal == null)
        {
            return;
        }

        WorldEvents.AttackUniqueObject(uniqueObject);

        var item = items.GetItemInMainArm();
        string weaponName;
        WeaponType weaponType;
        if (item == null)
        {
            weaponName = "Fist";
            weaponType = WeaponType.Hand;
        }
        else
        {
            weaponName = item.itemInfo.itemName;
            weaponType = item.itemInfo.type;
        }

        // animals.Attack returns whether this hit killed the animal; everything inside the
        // following block runs only then.
        var isKill = animals.Attack(animal, damage, itemName);

        WorldEvents.AttackObjectPanel(Localization.GetText("#" + animal.template.name), animal.hp, animal.template.stats.max_hp);

        if (isKill)
        {
            statistic.AddKills(uniqueObject.typeId);
            animals.Remove(uniqueObject.uniqueId);
            var addItem = AnimalsManager.AddItem(animal.template);
            addItem.AddAward(animals.AddItem(animal));

            // The base awards pass through the essence bonus check, and the inventory receives the
            // items and money that check returns.
            var essense = EssencesBonusManager.Instance.CheckForBonus(addItem.items.ToArray(), addItem.moneys.ToArray(), null, EssenceSourceEnum.dino);

            RouletteAwards extra = new RouletteAwards();
            extra.items = essense.items.ToList();
            extra.moneys = essense.money.ToList();

            AddItem(extra, "Dino_Hunt");

            
            // One second after the kill, a UniRx timer runs SaveInventory, which copies the
            // inventory into ParseObjects.instance.ItemsSave.
            var timer = Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(x =>
            {
                this.SaveInventory();   
            });

            // Each base award item and currency is logged as an AtomicGet action, stamped with the
            // player's x and z position and the network UTC time, with the dinosaur as the source.
            foreach (var ite in addItem.items)
            {
                var response = new AtomicGet()
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatItem { Name = ite.name, Subtype = ite.itemInfo.type, Amount = ite.amount },
                    From = new ActionEntityWhereFromDino() { Name = animal.template.name }
                };
                AtomicActionChecker.AddAction(response);

            }
            foreach (var mon in addItem.moneys)
            {
                var response = new AtomicGet()
                {
                    Position = new Coordinate { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                    Time = MyNetworkTime.Instance.GetTimeUTC(),
                    What = new ActionEntityWhatCurrency { Name = mon.name, Amount = mon.amount },
                    From = new ActionEntityWhereFromDino() { Name = animal.template.name }
                };
                AtomicActionChecker.AddAction(response);
            }

            // Bow-kill achievement progress counts only kills made with a shooting weapon equipped
            // while not riding.
            if (items.ShootingWeaponIsEqiped() && !pet.isRiding)
            {
                GPGSLogin.UpdateAchivmentKillsThisBow();
            }
        }
    }

    /// <summary>
    /// Switches the music to battle. On foot, damage is reduced by DEFENSE as a percentage, results
    /// at or below 0 become 1, HP drops with the attacker's name as the cause, and armour wears.
    /// Example: 40 damage with defence 25 gives 30. While riding, the unreduced damage goes to the
    /// pet's HP instead.
    /// </summary>
    public void PlayerAttacked(UniqueObject obj, float inDamage)
    {
        MusicController.instance.SetMusicTypeBATTLE();
        if (!pet.isRiding)
        {
            var damage = inDamage - (inDamage * (stats.GetStatValue(StatEnum.DEFENSE) / 100f));

            if (damage <= 0)
            {
                damage = 1f;
            }

            PlayerSound.GetDamage();

            AddHP("Enemy_" + obj.name, -damage);

            UpdateDurability(damage);
            WorldEvents.PlayerAttacked(obj);
        }
        else
        {
            var damage = inDamage;
            if (damage <= 0)
            {
                damage = 1f;
            }
            pet.AddHP(-damage);
            WorldEvents.PetAttacked(obj);
        }
    }

    #endregion

    #region Building Actions

    /// <summary>
    /// Updates the achievement, statistics and sound, asks the manager to spawn the building, and
    /// removes one unit of its item from the inventory.
    /// </summary>
    public void BuildingSpawn(int buildingId, int clickObjectId, Vector3 pos, int heading)
    {
        GPGSLogin.UpdateAchivmentBuilder(pos);
        statistic.AddBuilds();
        PlayerSound.SetBuilding();
        buildings.BuildingSpawn(buildingId, clickObjectId, pos, heading);
        DeleteItem(buildingId, 1);

        ItemTemplate template = ParseObjects.instance.items.GetTemplate(buildingId);
    }

    /// <summary>
    /// Refuses to remove a chest that still holds items and shows a message. Otherwise the template
    /// id is read before the building is despawned, and one item is returned with ignoreProgress
    /// set, so it is not counted as created. Overflow is dropped.
    /// </summary>
    public void BuildingDespawn(int buildingId)
    {
        if (playerChest.GetItemsCount(buildingId) > 0)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CanNotRemoveChestWithThings"));
            return;
        }

        int templateId = buildings.GetTemplate(buildingId);

        buildings.BuildingDespawn(buildingId);
        List<SavePlayerItems> playerItems = PlayerItemsColection.ItemFoSave(templateId, 1);
        AddItem(playerItems, "Building_Despawn", true);
    }

    #endregion

    #region Player Health

    /// <summary>
    /// Does nothing while PanelAdmin.InfinityStat is set. It adds count, which is negative for
    /// damage, and clamps the result to [0, MAX_HP]. Damage is recorded in statistics only when the
    /// player survives. Example: HP 10 and a count of -15 clamp to 0, so death handling runs and
    /// those 15 points are not recorded.
    /// </summary>
    public void AddHP(string place, float count = 0f, bool forcePlayer = false)
    {
        if (PanelAdmin.InfinityStat)
        {
            return;
        }
        var hp = stats.GetStatValue(StatEnum.HP);
        var maxHp = stats.GetStatValue(StatEnum.MAX_HP);
        hp += count;
        hp = Mathf.Clamp(hp, 0, maxHp);

        if (hp > 0 && count < 0)
            statistic.AddDamage(-count);

        if (hp <= 0)
        {
            statistic.AddDeads();
            PlayerSound.PlayerDeath();
            WorldEvents.PlayerDie();
            UserControlPerson.instance.m_Character.SetDeathAnim(1f);
            MyAnalytics.PlayerDie(UserControlPerson.instance.position, place);
        }
        stats.SetStatValue(StatEnum.HP, hp);
        WorldEvents.UpdateHP();
    }

    /// <summary>
    /// Adds count, clamps the result to [0, MAX_FOOD], refreshes the food and speed displays and
    /// returns the new value. In infinity mode it returns the current value unchanged.
    /// </summary>
    public float AddFood(float count = 0f)
    {
        var food = stats.GetStatValue(StatEnum.FOOD);
        if (PanelAdmin.InfinityStat)
        {
            return food;
        }
        var maxFood = stats.GetStatValue(StatEnum.MAX_FOOD);
        food += count;
        food = Mathf.Clamp(food, 0, maxFood);
        stats.SetStatValue(StatEnum.FOOD, food);
        WorldEvents.UpdateFood();
        WorldEvents.UpdateSpeedBtn();
        return food;
    }

    /// <summary>
    /// Adds count, clamps the result to [0, MAX_OXYGEN] and returns the new value. In infinity mode
    /// it returns the current value unchanged.
    /// </summary>
    public float AddOxygen(float count = 0f)
    {
        var oxygen = stats.GetStatValue(StatEnum.OXYGEN);
        if (PanelAdmin.InfinityStat)
        {
            return oxygen;
        }
        var maxOxygen = stats.GetStatValue(StatEnum.MAX_OXYGEN);
        oxygen += count;
        oxygen = Mathf.Clamp(oxygen, 0, maxOxygen);
        stats.SetStatValue(StatEnum.OXYGEN, oxygen);
        WorldEvents.UpdateOxygen();
        return oxygen;
    }

    #endregion

    #region Skills

    /// <summary>
    /// For a shooting two-handed item with a quiver item, returns that pair's combined value for
    /// the stat, truncated to an int. Otherwise it returns 0. The BothArm slot must hold an item.
    /// </summary>
    public int GetShootingWeaponStat(StatEnum stat)
    {
        PlayerItemsTemplate item = items.GetItemInSlot(EquipedSlot.BothArm);
        if (item.itemInfo.forShooting)
        {
            PlayerItemsTemplate quiverItem = items.GetItemInSlot(EquipedSlot.Quiver);
            if (quiverItem != null)
            {
                List<PlayerItemsTemplate> equip = new List<PlayerItemsTemplate>() { item, quiverItem };
                Dictionary<StatEnum, float> stats = this.stats.CalculateStats(equip);
                return stats.ContainsKey(stat) ? (int)stats[stat] : 0;
            }
        }
        return 0;
    }

    #endregion

    #region Bed

    /// <summary>
    /// Stores pos as bedPosition and bedPos as bedRegisterPosition, with the current scene's
    /// region.
    /// </summary>
    public void SetBedPosition(Vector3 pos, Vector3 bedPos)
    {
        bedPosition = pos;
        bedRegion = SceneIsland.instance.Region;
        bedRegisterPosition = bedPos;
    }

    /// <summary>
    /// Resets the bed fields to the same values as their field initializers.
    /// </summary>
    public void DeleteBedPosition()
    {
        bedPosition = Vector3.zero;
        bedRegion = "Island_1";
        bedRegisterPosition = Vector3.zero;
    }

    #endregion

    #region Die

    /// <summary>
    /// Clears the death animation, refills HP, food and oxygen to their maximums, resets ground
    /// interaction and refreshes the displays. The player's position is not changed here.
    /// </summary>
    public void Resurrect()
    {
        UserControlPerson.instance.m_Character.SetDeathAnim(0);
        var newValue = stats.GetStatValue(StatEnum.MAX_HP);
        stats.SetStatValue(StatEnum.HP, newValue);

        newValue = stats.GetStatValue(StatEnum.MAX_FOOD);
        stats.SetStatValue(StatEnum.FOOD, newValue);

        newValue = stats.GetStatValue(StatEnum.MAX_OXYGEN);
        stats.SetStatValue(StatEnum.OXYGEN, newValue);

        SceneController.instance.panelInteraction.OnGroundEnter();

        WorldEvents.UpdateHP();
        WorldEvents.UpdateOxygen();
        WorldEvents.UpdateFood();
        WorldEvents.UpdateSpeedBtn();
    }

    #endregion

    #region Save

    /// <summary>
    /// SaveMainData and SaveTrashData fill the ParseObjects sections first, and only then does
    /// SaveController write a SaveLoad built from this object to the current slot.
    /// </summary>
    public void Save()
    {
        SaveMainData();
        SaveTrashData();
        SaveController.Save(SaveController.CurrentSlot, new SaveLoad(this));
    }

    /// <summary>
    /// Builds a new template object for each stack holding its equip flag, count, durability, info
    /// and object id, so the saved list is separate from the live stack objects.
    /// </summary>
    private void SaveItems(SaveItems saveItems)
    {
        saveItems.Items = new List<PlayerItemsTemplate>();
        foreach (PlayerItemsTemplate item in items.Items)
        {
            PlayerItemsTemplate itm = new PlayerItemsTemplate()
            {
                isEquipped = item.isEquipped,
                itemCount = item.itemCount,
                itemDurability = item.itemDurability,
                itemInfo = item.itemInfo,
                itemObjectId = item.itemObjectId
            };
            saveItems.Items.Add(itm);
        }
    }

    #endregion

    #region Load

    /// <summary>
    /// Clears drop boxes and buildings so loading does not mix with the previous state.
    /// </summary>
    public void Clear()
    {
        dropBox.Clear();
        buildings.Clear();
    }

    /// <summary>
    /// Reads every ParseObjects section into live state. Items are loaded before the id pool is
    /// rebuilt and before stats are recomputed from equipment, and UpdateStats runs last so the
    /// current values fit the final maximums.
    /// </summary>
    public void Load(bool isGate = false)
    {
        Clear();

        UserControlPerson.instance.m_Character.SetDeathAnim(0);

        statistic = ParseObjects.instance.PlayerStatistic.GetStatistic();
        tutorial = ParseObjects.instance.Tutorial.GetTutorial();

        // The sky cycle and weather are restored only when those objects exist in the scene.
        if (TOD_Sky.Instance != null && TOD_Sky.Instance.Cycle != null)
        {
            TOD_Sky.Instance.Cycle.DateTime = ParseObjects.instance.Temp.Cycle;
        }

        TOD_Weather tod_weather = UnityEngine.Object.FindObjectOfType<TOD_Weather>();
        if (tod_weather != null)
        {
            tod_weather.Clouds = ParseObjects.instance.Temp.Clouds;
            tod_weather.Weather = ParseObjects.instance.Temp.Weather;
            tod_weather.timer = ParseObjects.instance.Temp.timer;
            tod_weather.isRainNow = ParseObjects.instance.Temp.isRainNow;
            tod_weather.changeWeather = ParseObjects.instance.Temp.changeWeather;
            tod_weather.countWeather = ParseObjects.instance.Temp.countWeather;
            if (tod_weather.rainController != null)
            {
                tod_weather.rainController.Intensity = ParseObjects.instance.Temp.rainRangeIntensity;
                tod_weather.rainController.intensity = ParseObjects.instance.Temp.rainintensity;
                tod_weather.rainController.FogRange = ParseObjects.instance.Temp.rainFogRange;
            }
        }

        diePosition = (Vector3)ParseObjects.instance.Temp.diePosition;
        dieRegion = ParseObjects.instance.Temp.dieRegion;

        bedPosition = (Vector3)ParseObjects.instance.Temp.bedPosition;
        bedRegion = ParseObjects.instance.Temp.bedRegion;

        savePosition = (Vector3)ParseObjects.instance.PlayerPosition.playerPosition;
        saveRotation = (Quaternion)ParseObjects.instance.PlayerPosition.playerRotation;

        SceneController.instance.panelInteraction.StartGiftTimer(ParseObjects.instance.Temp.giftEndTime);

        bag.size = ParseObjects.instance.ItemsSave.bagSize;
        items.LoadItem(ParseObjects.instance.ItemsSave.Items);

        PanelFood.instance.SetCurrentFoodByName(ParseObjects.instance.Temp.fast_food);

        // Marks the ids of the loaded stacks as used so new stacks do not reuse them.
        UpdatePullItemId();

        // Saved stats are restored and their derived values recomputed from the equipped items.
        // Without saved stats, defaults are used.
        if (ParseObjects.instance.Stats.playerStats != null)
        {
            stats = new PlayerStats(ParseObjects.instance.Stats.playerStats);
            stats.SetStats(stats.CalculateStats(items.GetItemsEqip()));
        }
        else
        {
            stats = new PlayerStats();
        }

        resources.SetDespawed(ParseObjects.instance.DespawnedResources.despawnResource);
        animals.SetDespawed(ParseObjects.instance.DespawnedResources.despawnAnimals);
        if (ParseObjects.instance.DespawnedResources.despawnBuilding != null)
        {
            buildings.SetDespawed(ParseObjects.instance.DespawnedResources.despawnBuilding);
        }

        // With no saved chest list, the current chests are kept.
        if (ParseObjects.instance.Chests.boxes != null)
        {
            playerChest.boxs = ParseObjects.instance.Chests.boxes;
        }

        dropBox.boxs = ParseObjects.instance.Buildings.boxes;
        dropBox.Load();
        buildings.SetBuildings(ParseObjects.instance.Buildings.buildings);
        buildings.Load();

        // The saved pet replaces the current one and is then loaded.
        pet = ParseObjects.instance.Temp.PlayerPet.GetPet();
        pet.Load();

        if (ParseObjects.instance.Temp.skills != null)
        {
            skills.Load(ParseObjects.instance.Temp.skills);
        }

        // Without a saved collection, an initialised active pet gets a new collection holding it
        // at NORMAL colour, so the collection still lists the active pet.
        if (ParseObjects.instance.Pets.PetCollection != null)
        {
            petCollection = ParseObjects.instance.Pets.PetCollection.GetCollection();
        }
        else if (pet.IsInit)
        {
            petCollection = new PlayerPetCollection();
            petCollection.BuyPet(pet.template, NPCColorEnum.NORMAL);
        }

        if (ParseObjects.instance.PlayerStatistic.Difficult != null)
        {
            difficult = ParseObjects.instance.PlayerStatistic.Difficult;
        }

        UpdateStats();
        // The build button follows the current scene's canBuild flag.
        if (SceneIsland.instance.CurrentScene.canBuild)
        {
            SceneController.instance.panelInteraction.BuildButtonOn();
        }
        else
        {
            SceneController.instance.panelInteraction.BuildButtonOff();
        }
    }

    /// <summary>
    /// Writes the inventory, a clone of the player stats, the chests, buildings, pets, statistics
    /// and tutorial into their ParseObjects sections.
    /// </summary>
    public void SaveMainData()
    {
        SaveInventory();

        var loadStats = new SaveStats();
        loadStats.playerStats = stats.playerStats.Clone();
        ParseObjects.instance.Stats = loadStats;

        var chest = new SaveChest();
        chest.boxes = playerChest.boxs;
        ParseObjects.instance.Chests = chest;

        SaveBuildings();

        var pets = new Survival.Save.PetsData();
        pets.PetCollection = new SavePlayerPetCollection(petCollection.pets);
        ParseObjects.instance.Pets = pets;

        SaveStatistics();

        ParseObjects.instance.Tutorial = new SaveTutorial(tutorial);
    }

    /// <summary>
    /// Copies each despawn list into a new list, so despawns after this call do not extend the
    /// saved lists.
    /// </summary>
    public void SaveDespawnedResources()
    {
        SaveDespawnedResources savedResources = new SaveDespawnedResources();
        savedResources.despawnAnimals = new List<ResourceDespawed>(animals.GetDespawed());
        savedResources.despawnResource = new List<ResourceDespawed>(resources.GetDespawed());
        savedResources.despawnBuilding = new List<ResourceDespawed>(buildings.GetDespawed());

        ParseObjects.instance.DespawnedResources = savedResources;
    }

    /// <summary>
    /// Collects positions, regions, the pet, skills, quick food, the egg count, the gift timer and
    /// weather into a new Temp section. When the weather, rain or sky objects are missing, the
    /// values from the previous Temp section are carried over so they are not lost. It then saves
    /// the player's position and rotation, sales and despawned resources.
    /// </summary>
    public void SaveTrashData()
    {
        var temp = new SaveTemp();
        temp.diePosition = (SerializableVector3)diePosition;
        temp.dieRegion = dieRegion;
        temp.bedPosition = (SerializableVector3)bedPosition;
        temp.bedRegion = bedRegion;
        temp.playerRegion = SceneIsland.instance.Region;
        temp.NasatoceratopsEggCollectionCount = CollectingController.instance.NasatoceratopsEgg.currentCount;
        temp.fast_food = PanelFood.instance.GetCurrentFoodName();
        temp.PlayerPet = new SavePlayerPet(pet);
        temp.skills = skills.skills;

        TOD_Weather tod_weather = UnityEngine.Object.FindObjectOfType<TOD_Weather>();
        if (tod_weather != null)
        {
            temp.Clouds = tod_weather.Clouds;
            temp.Weather = tod_weather.Weather;
            temp.timer = tod_weather.timer;
            temp.isRainNow = tod_weather.isRainNow;
            temp.changeWeather = tod_weather.changeWeather;
            temp.countWeather = tod_weather.countWeather;
            if (tod_weather.rainController != null)
            {
                temp.rainRangeIntensity = tod_weather.rainController.Intensity;
                temp.rainintensity = tod_weather.rainController.intensity;
                temp.rainFogRange = tod_weather.rainController.FogRange;
            }
            else
            {
                // No rain controller, so the previously saved rain values are kept.
                temp.rainRangeIntensity = ParseObjects.instance.Temp.rainRangeIntensity;
                temp.rainintensity = ParseObjects.instance.Temp.rainintensity;
                temp.rainFogRange = ParseObjects.instance.Temp.rainFogRange;
            }
            if (TOD_Sky.Instance != null && TOD_Sky.Instance.Cycle != null)
            {
                temp.Cycle = TOD_Sky.Instance.Cycle.DateTime;
            }
            else
            {
                temp.Cycle = ParseObjects.instance.Temp.Cycle;
            }
        }
        else
        {
            // No weather object in the scene, so every weather and cycle value is carried over
            // from the previous save.
            temp.Clouds = ParseObjects.instance.Temp.Clouds;
            temp.Weather = ParseObjects.instance.Temp.Weather;
            temp.timer = ParseObjects.instance.Temp.timer;
            temp.isRainNow = ParseObjects.instance.Temp.isRainNow;
            temp.changeWeather = ParseObjects.instance.Temp.changeWeather;
            temp.countWeather = ParseObjects.instance.Temp.countWeather;
            temp.rainRangeIntensity = ParseObjects.instance.Temp.rainRangeIntensity;
            temp.rainintensity = ParseObjects.instance.Temp.rainintensity;
            temp.rainFogRange = ParseObjects.instance.Temp.rainFogRange;
            temp.Cycle = ParseObjects.instance.Temp.Cycle;
        }

        temp.giftEndTime = SceneController.instance.panelInteraction.GiftEndTime;

        ParseObjects.instance.Temp = temp;

        var savePosition = new SavePlayerPosition();
        Debug.Log(savePosition + " " + UserControlPerson.instance + " " + UserControlPerson.instance.position);
        savePosition.playerPosition = (SerializableVector3)UserControlPerson.instance.position;
        savePosition.playerRotation = (SerializableQuaternion)UserControlPerson.instance.rotation;
        ParseObjects.instance.PlayerPosition = savePosition;

        // Sales
        SalesChecker.Instance.SaveAllSales();
        SaveDespawnedResources();
    }

    /// <summary>
    /// Writes the bag size and a copy of the inventory into ItemsSave. It also runs one second
    /// after an animal kill.
    /// </summary>
    public void SaveInventory()
    {
        var loadItems = new Survival.Save.SaveItems();
        loadItems.bagSize = bag.size;
        SaveItems(loadItems);
        ParseObjects.instance.ItemsSave = loadItems;
    }

    public void SaveQuests()
    {
        IncendentChecker.Instance.SaveIncendents();
    }

    /// <summary>
    /// Clones the buildings and drop boxes into the Buildings section, which Load reads back.
    /// </summary>
    public void SaveBuildings()
    {
        var loadBuilder = new SaveBuildings();
        loadBuilder.buildings = this.buildings.GetBuildings().Clone();
        loadBuilder.boxes = dropBox.boxs.Clone();
        ParseObjects.instance.Buildings = loadBuilder;
    }
    /// <summary>
    /// Saves statistics together with the difficulty; Load reads both from this section.
    /// </summary>
    public void SaveStatistics()
    {
        ParseObjects.instance.PlayerStatistic = new SavePlayerStatistic(statistic, difficult);
    }

    /// <summary>
    /// Replaces the singleton directly. This bypasses the instance getter, so
    /// MApplication.instance.Init is not called again.
    /// </summary>
    public void NewGame()
    {
        _instance = new MyPlayer();
    }

    #endregion

    /// <summary>
    /// NONE means no swap is recorded, EMPTY means the arms were empty before the swap, and FULL
    /// means their items are stored in MainItems.
    /// </summary>
    private enum HandState
    {
        NONE,
        EMPTY,
        FULL
    }
}
