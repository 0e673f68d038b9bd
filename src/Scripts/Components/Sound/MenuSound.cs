/*
 * Holds menu and event sounds. Panel sounds are reached through static methods that go through the
 * lazily found scene instance, while the background, crackle, fanfare and prize sounds use
 * instance methods. Each method plays one assigned sound, except the prize, which picks a random
 * variant.
 */
using UnityEngine;

public class MenuSound : MonoBehaviour
{
	private static MenuSound _instance;
	public static MenuSound instance
	{
		get
		{
			// Unity objects compare equal to null once destroyed, so the search runs again if the
			// cached instance has been destroyed.
			if (_instance == null)
			{
				_instance = FindObjectOfType<MenuSound>();
			}
			return _instance;
		}
	}

	public MySound sndTakeScreenshot;
	public MySound sndBagClose;
	public MySound sndBagOpen;
	public MySound sndBuildMode;
	public MySound sndCraftOpen;
	public MySound sndDinoShopOpen;
	public MySound sndMapOpen;
	public MySound sndNoteOpen;
	public MySound sndShopOpen;

	public MySound Background;
	public MySound Crackling;
	public MySound FanfaraStart;
	public MySound FanfaraEnd;
	public MySound Prize;

	public void BackgroundPlay()
	{
		Background.play();
	}

	public void BackgroundStop()
	{
		Background.stop();
	}

	public void CracklingPlay()
	{
		Crackling.play();
	}

	public void FanfaraStartPlay()
	{
		FanfaraStart.play();
	}

	public void FanfaraEndPlay()
	{
		FanfaraEnd.play();
	}

	public void PrizePlay()
	{
		Prize.playRandom();
	}

	public static void TakeScreenshot()
	{
		instance.sndTakeScreenshot.play();
	}

	public static void BagClose()
	{
		instance.sndBagClose.play();
	}

	/// <summary>
	/// Inventory opening reuses the bag-open sound.
	/// </summary>
	public static void InventoryOpen()
	{
		instance.sndBagOpen.play();
	}

	public static void BuildMode()
	{
		instance.sndBuildMode.play();
	}

	public static void CraftOpen()
	{
		instance.sndCraftOpen.play();
	}

	public static void PetShopOpen()
	{
		instance.sndDinoShopOpen.play();
	}

	public static void MapOpen()
	{
		instance.sndMapOpen.play();
	}

	public static void QuestsOpen()
	{
		instance.sndNoteOpen.play();
	}

	public static void ShopOpen()
	{
		instance.sndShopOpen.play();
	}
}
