/*
 * Saves the game automatically once Load has been called. A timer coroutine saves when at least
 * MAX_TIME has passed since the last save, and gameplay events trigger saves in between. Item and
 * new-pet events go through ActionSave, which skips saving while the player is in a menu or when
 * the last save is less than MIN_TIME old. Quest, pet death or resurrection and balance events
 * save at once, while an offer purchase saves only the inventory and buildings. lastSave is shared
 * by all these paths, so each full save pushes back the next timed one.
 */
using System.Collections;
using System.Collections.Generic;

using MSystem.Utility;
using UnityEngine;

public class AutoSave : MonoBehaviour
{
    private const float MIN_TIME = 30;
    private const float MAX_TIME = 60;
	public SaveManager saveManager;

	private long lastSave;
	private bool isInit;

	private void Init()
	{
		// Stops a second timer from starting, and every listener from being subscribed twice, if
		// Load runs again.
		if (isInit) return;
		isInit = true;
		StartCoroutine(TimerSave());

	    Events.instance.AddListener<EventTameNewPet>(ActionTameNewPet);
	    Events.instance.AddListener<EventItemUpdateCount>(ActionItemUpdateCount);
	    Events.instance.AddListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
	    Events.instance.AddListener<EventItemDelete>(ActionItemDelete);
	    Events.instance.AddListener<EventItemEqip>(ActionItemEqip);
	    Events.instance.AddListener<EventCompleteQuest>(ActionCompleteQuest);
	    Events.instance.AddListener<EventClaimQuest>(ActionClaimQuest);
	    Events.instance.AddListener<EventOfferBuy>(ActionOfferBuy);
	    Events.instance.AddListener<EventTamePetDie>(ActionPetTameDie);
	    Events.instance.AddListener<EventTamePetResurrect>(ActionPetTameResurrect);
	    Events.instance.AddListener<EventUpdateBalance>(ActionUpdateBalance);
	}
	
	private void OnDisable()
	{
	    Events.instance.RemoveListener<EventTameNewPet>(ActionTameNewPet);
	    Events.instance.RemoveListener<EventItemUpdateCount>(ActionItemUpdateCount);
	    Events.instance.RemoveListener<EventItemUpdateDurability>(ActionItemUpdateDurability);
	    Events.instance.RemoveListener<EventItemDelete>(ActionItemDelete);
	    Events.instance.RemoveListener<EventItemEqip>(ActionItemEqip);
	    Events.instance.RemoveListener<EventCompleteQuest>(ActionCompleteQuest);
	    Events.instance.RemoveListener<EventClaimQuest>(ActionClaimQuest);
	    Events.instance.RemoveListener<EventOfferBuy>(ActionOfferBuy);
	    Events.instance.RemoveListener<EventTamePetDie>(ActionPetTameDie);
	    Events.instance.RemoveListener<EventTamePetResurrect>(ActionPetTameResurrect);
	    Events.instance.RemoveListener<EventUpdateBalance>(ActionUpdateBalance);
    }
	
	private void ActionTameNewPet(EventTameNewPet arg)
	{
		ActionSave();
	}
	
	private void ActionItemUpdateCount(EventItemUpdateCount arg)
	{
		ActionSave();
	}

	private void ActionCompleteQuest(EventCompleteQuest arg)
	{
		var time = MyUtils.getTimeSec();
		Save(time);
	}
    
    private void ActionClaimQuest(EventClaimQuest arg)
    {
		var time = MyUtils.getTimeSec();
		Save(time);
    }
	
	private void ActionOfferBuy(EventOfferBuy arg)
	{
		
		// These partial saves leave lastSave unchanged, so they don't delay the timer.
		MyPlayer.instance.SaveInventory();
		MyPlayer.instance.SaveBuildings();
	}
	
	private void ActionPetTameDie(EventTamePetDie arg)
	{
		var time = MyUtils.getTimeSec();
		Save(time);	
	}

	private void ActionPetTameResurrect(EventTamePetResurrect arg)
	{
		var time = MyUtils.getTimeSec();
		Save(time);
	}

	private void ActionItemUpdateDurability(EventItemUpdateDurability arg)
	{
		ActionSave();
	}
	
	private void ActionItemDelete(EventItemDelete arg)
	{
		ActionSave();
	}
	
	private void ActionItemEqip(EventItemEqip arg)
	{
		ActionSave();
	}

    private void ActionUpdateBalance(EventUpdateBalance arg)
    {
        MyDebug.Log("Balance Save");
        var time = MyUtils.getTimeSec();
        Save(time);
    }

	public void Load()
	{
		// Counting starts at load time, so the first timed save comes no earlier than MAX_TIME
		// later.
		lastSave = MyUtils.getTimeSec();
		Init();
	}

	
	// Функции сохранения
	
	private void Save(long time)
	{
		lastSave = time;
		saveManager.SaveGame(null);
	}
	
	private void ActionSave()
	{
		if (MyPlayer.instance.inMenu) return;

		var time = MyUtils.getTimeSec();
		// Example in seconds: with the last save at 100, an item event at 120 is skipped (20 <
		// 30), and one at 135 saves.
		if (time - lastSave < MIN_TIME) return;

		Debug.Log("ActionSave");
		Save(time);
	}

	#region TimeSave
	
	/// <summary>
	/// Wakes every MIN_TIME seconds and saves once MAX_TIME has passed, so with no events a timed
	/// save comes between 60 and 90 seconds after the last one.
	/// </summary>
	private System.Collections.IEnumerator TimerSave()
	{
		while (true)
		{
			// The timer saves nothing while the player is in a menu.
			if (!MyPlayer.instance.inMenu)
			{
				var time = MyUtils.getTimeSec();
				if (time - lastSave >= MAX_TIME)
				{
					Debug.Log("TimerSave");
					Save(time);
				}
			}

			yield return new WaitForSeconds(MIN_TIME);
	    }
	}

	#endregion TimeSave
}
