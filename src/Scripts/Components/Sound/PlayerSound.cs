/*
 * Player sound bank reached through static methods that look up the scene instance on each call.
 * Most play one assigned sound. Equip and attack methods choose a sound from the weapon type or
 * the held item, and switch to a water variant when the character is on or in water. Damage sounds
 * and the extra attack-start sound play on one call in four.
 */
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
	private static PlayerSound _instance;
	public static PlayerSound instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayerSound>();
			}
			return _instance;
		}
	}

	public MySound sndCraft;
	public MySound sndDropItem;
	public MySound sndTakeItem;
	public MySound sndDeleteItem;
	public MySound sndBreakitem;
	public MySound sndBuyItem;
	public MySound sndEatItem;

	public MySound sndPlayerDeath;
	public MySound sndHorseback;
	public MySound sndFoot;
	public MySound sndSetBuilding;

	public MySound sndEatingDino;
	public MySound sndSwitchPlayerPetType;

	public MySound sndGetDamage;
	public MySound sndUnderwaterDamage;
	public MySound sndSwimUp;
	public MySound sndSwimDown;
	public MySound sndSwimStart;
	public MySound sndSwimStop;

	[Header("Resources")]
	public MySound sndResourcesTake;
	public MySound sndAttackTree;
	public MySound sndAttackOtherToTree;
	public MySound sndAttackStone;
	public MySound sndAttackOtherToStone;

	[Header("Attack start")]
	public MySound sndAttacksStart;
	public MySound sndAttacksHand;
	public MySound sndAttacksSpear;
	public MySound sndAttacksSword;
	public MySound sndAttacksBow;
	public MySound sndAttacksInWater;

	[Header("Attack animal")]
	public MySound sndAttacksAnimalWeapon;
	public MySound sndAttacksAnimalHand;

	[Header("Equip Item")]
	public MySound sndEquipItemArmor;
	public MySound sndEquipItemArrow;
	public MySound sndEquipItemAxe;
	public MySound sndEquipItemSpear;
	public MySound sndEquipItemSword;
	public MySound sndEquipItemTorch;

	public static void DropItems()
	{
		instance.sndDropItem.play();
	}

	public static void DeleteItems()
	{
		instance.sndDeleteItem.play();
	}

	public static void TakeItem()
	{
		instance.sndTakeItem.play();
	}

	public static void EquipItem(WeaponType weaponType)
	{
		// Water overrides the item type: in or on water the in-water attack sound plays instead of
		// any equip sound.
		if (UserControlPerson.instance.m_Character.onWater || UserControlPerson.instance.m_Character.inWater)
		{
			instance.sndAttacksInWater.playRandom();
		}
		else if (weaponType == WeaponType.Axe || weaponType == WeaponType.Pickaxe)
		{
			instance.sndEquipItemAxe.playRandom();
		}
		else if (weaponType == WeaponType.Lance || weaponType == WeaponType.Club)
		{
			instance.sndEquipItemSpear.playRandom();
		}
		else if (weaponType == WeaponType.Sword)
		{
			instance.sndEquipItemSword.playRandom();
		}
		else if (weaponType == WeaponType.Special)
		{
			instance.sndEquipItemTorch.playRandom();
		}
		else if (weaponType == WeaponType.Ammunition)
		{
			instance.sndEquipItemArrow.playRandom();
		}
		else
		{
			instance.sndEquipItemArmor.playRandom();
		}
	}

	public static void Breakitem()
	{
		instance.sndBreakitem.play();
	}

	public static void BuyItem()
	{
		instance.sndBuyItem.play();
	}

	public static void EatItem()
	{
		instance.sndEatItem.play();
	}

	public static void CraftItem()
	{
		instance.sndCraft.playRandom();
	}

	public static void PlayerDeath()
	{
		instance.sndPlayerDeath.play();
	}

	public static void PlayerAttackStart()
	{
		instance.sndAttacksStart.playRandom();
	}

	public static void SetBuilding()
	{
		instance.sndSetBuilding.play();
	}

	public static void GetDamage()
	{
		// Random.Range with integers excludes the upper bound, so it returns 1 to 4 and the sound
		// plays on about one call in four.
		if (Random.Range(1, 5) == 1)
		{
			if (UserControlPerson.instance.m_Character.onWater || UserControlPerson.instance.m_Character.inWater)
			{
				instance.sndUnderwaterDamage.playRandom();
			}
			else
			{
				instance.sndGetDamage.playRandom();
			}
		}
	}

	public static void PlayerResourcesTake()
	{
		instance.sndResourcesTake.play();
	}

	/// <summary>
	/// weaponType picks tree sounds for Axe and stone sounds for Pickaxe. Within each, the
	/// proper-tool sound plays only when the right-arm item has that same type, otherwise the
	/// other-item sound plays; Axe with a pickaxe equipped plays sndAttackOtherToTree. Other types
	/// play nothing.
	/// </summary>
	public static void PlayerResourcesAction(WeaponType weaponType)
	{
		var equiped = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);
		if (weaponType == WeaponType.Axe)
		{
			if (equiped != null && equiped.itemInfo.type == WeaponType.Axe)
			{
				instance.sndAttackTree.playRandom();
			}
			else
			{
				instance.sndAttackOtherToTree.playRandom();
			}
		}
		else if (weaponType == WeaponType.Pickaxe)
		{
			if (equiped != null && equiped.itemInfo.type == WeaponType.Pickaxe)
			{
				instance.sndAttackStone.playRandom();
			}
			else
			{
				instance.sndAttackOtherToStone.playRandom();
			}
		}
	}

	public static void PlayerAttack()
	{
		if (UserControlPerson.instance.m_Character.onWater || UserControlPerson.instance.m_Character.inWater)
		{
			instance.sndAttacksInWater.playRandom();
		}
		else
		{
			// Same one-in-four chance as GetDamage; the start sound is layered over the weapon
			// sound that follows.
			if (Random.Range(1, 5) == 1)
			{
				PlayerAttackStart();
			}

			var equiped = MyPlayer.instance.items.GetItemInMainArm();
			if (equiped == null)
			{
				instance.sndAttacksHand.playRandom();
			}
			else if (equiped.itemInfo.type == WeaponType.Lance)
			{
				instance.sndAttacksSpear.playRandom();
			}
			else if (equiped.itemInfo.type == WeaponType.Axe ||
						equiped.itemInfo.type == WeaponType.Pickaxe ||
						equiped.itemInfo.type == WeaponType.Sword ||
						equiped.itemInfo.type == WeaponType.Club)
			{
				instance.sndAttacksSword.playRandom();
			}
		}
	}

	public static void PlayerAttackBow()
	{
		instance.sndAttacksBow.playRandom();
	}

	public static void PlayerAttackAnimal()
	{
		var equiped = MyPlayer.instance.items.GetItemInMainArm();
		// Only bare hands and a held item are told apart, whatever the item type.
		if (equiped == null)
		{
			instance.sndAttacksAnimalHand.playRandom();
		}
		else
		{
			instance.sndAttacksAnimalWeapon.playRandom();
		}
	}

	public static void SetRide(bool value)
	{
		if (value)
		{
			instance.sndHorseback.play();
		}
		else
		{
			instance.sndFoot.play();
		}
	}

	public static void EatingDino()
	{
		instance.sndEatingDino.play();
	}

	public static void SwitchPlayerPetType(PlayerPetType type)
	{
		// The pet type's integer value is passed as an index, so each pet type maps to the array
		// entry at its enum value.
		instance.sndSwitchPlayerPetType.playArray((int)type);
	}
}
