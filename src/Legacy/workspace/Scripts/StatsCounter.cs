/*
 * Applies the player's survival drain once per second outside menus. Food falls while it is above
 * zero, and HP falls once food runs out. While in water, oxygen falls the same way, and once it is
 * empty HP drops and the underwater panel pulses.
 */
using UnityEngine;
using Survival;

public class StatsCounter : MonoBehaviour
{
	private const float WAIT_TIME = 1f;

	public float FoodPerSec = -0.33f;
	public float HungryPerSec = -1f;
	public float OxygenPerSec = -1f;
	public float OxygenHungryPerSec = -5f;
	
	private void Start()
	{
		InvokeRepeating("UpdateStats", WAIT_TIME, WAIT_TIME);
	}

	private void UpdateStats()
	{
		if (MyPlayer.instance.inMenu) return;
		if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) <= 0)
		{
			// Rates are per second and multiplied by the tick length, so with WAIT_TIME 1 an empty
			// stomach costs 1 HP per tick.
			MyPlayer.instance.AddHP("hungry", HungryPerSec * WAIT_TIME, true);
		}
		else
		{
			MyPlayer.instance.AddFood(FoodPerSec * WAIT_TIME);
		}
		if (UserControlPerson.instance.m_Character.inWater)
		{
			if (MyPlayer.instance.stats.GetStatValue(StatEnum.OXYGEN) <= 0)
			{
				SceneController.instance.UnderwaterPanel.DoPulseBack();
				MyPlayer.instance.AddHP("oxygen", OxygenHungryPerSec * WAIT_TIME, true);
			}
			else
			{
				MyPlayer.instance.AddOxygen(OxygenPerSec * WAIT_TIME);
			}
		}
	}
}
