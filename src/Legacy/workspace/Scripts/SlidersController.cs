/*
 * Keeps the HP, food and pet HP bars in sync with MyPlayer's stats by listening for update events
 * while enabled and refreshing all three bars on enable. When a value drops below half, a plus
 * button appears. Pressing it uses a matching inventory item, or, if none is found, opens a panel
 * that offers a rewarded video. selectSlider remembers which bar opened the panel so BtnAddStatYes
 * requests the right video. The RewardVideoAdd methods close the panel and add the chosen stat's
 * full maximum.
 */
using DG.Tweening;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;
using Survival;
using Survival.Interface.Common.UI;

public class SlidersController : MonoBehaviour
{
	private const float CRITICAL_VALUE = 0.5f;
	private const float TIME_WAIT = 0.25f;

	public float sliderHight;
	public Image HPBar;
	public Image FoodBar;
	public Image petHPBar;
	public GameObject HPAddButton;
	public GameObject FoodAddButton;
	public GameObject petHPAddButton;
	public GameObject petHPPad;
	public GameObject panelAddStat;
	
	/// <summary>
	/// Щиты над мини-шкалами с их значениями, которые нужно перемещать
	/// при изменении численности приручённого питомца
	/// </summary>
	public RectTransform panelBtnAboveSlider;
	/// <summary>
	/// Original anchored position of panelBtnAboveSlider, captured on the first pet HP update and
	/// used as the base for every later shift.
	/// </summary>
	Vector2 BtnAboveSliderPos = Vector2.zero;
	bool BtnAboveSliderPosIsInit = false;

	enum enumSelectSlider {HP, FOOD, DINO_HP};
	enumSelectSlider selectSlider;


	public static SlidersController Instance;

	public void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		Events.instance.AddListener<EventUpdateHP>(UpdateHPListener);
		Events.instance.AddListener<EventUpdateFood>(UpdateFoodListener);
		Events.instance.AddListener<EventTamePetUpdateHP>(TamePetUpdateHPListener);
		
		// Refreshing here picks up changes made while the component was disabled and not receiving
		// events.
		UpdateHP();
		UpdateFood();
		UpdatePetHP();
	}

	private void OnDisable()
	{
		Events.instance.RemoveListener<EventUpdateHP>(UpdateHPListener);
		Events.instance.RemoveListener<EventUpdateFood>(UpdateFoodListener);
		Events.instance.RemoveListener<EventTamePetUpdateHP>(TamePetUpdateHPListener);
	}

	private void UpdateHPListener(EventUpdateHP arg)
	{
		UpdateHP();
	}

	private void UpdateFoodListener(EventUpdateFood arg)
	{
		UpdateFood();
	}

	private void TamePetUpdateHPListener(EventTamePetUpdateHP arg)
	{
		UpdatePetHP();
	}
	
	
	private void UpdateHP()
	{
		// Fill is the ratio of current to maximum: 30 HP out of 100 gives 0.3, which is below
		// CRITICAL_VALUE 0.5 and shows the add button.
		float hp = MyPlayer.instance.stats.GetStatValue(StatEnum.HP) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP);
		HPBar.fillAmount = hp;
		HPAddButton.SetActive(hp < CRITICAL_VALUE);
	}

	private void UpdateFood()
	{
		float food = MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) / MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD);
		FoodBar.fillAmount = food;
		FoodAddButton.SetActive(food < CRITICAL_VALUE);
	}

	private void UpdatePetHP()
	{
		bool tameAlive = MyPlayer.instance.pet.HP > 0;
		petHPPad.SetActive(tameAlive);
		float petHp = MyPlayer.instance.pet.HP / MyPlayer.instance.pet.MAX_HP;
		petHPBar.fillAmount = petHp;
		petHPAddButton.SetActive(petHp < CRITICAL_VALUE);
		if (panelBtnAboveSlider != null)
		{
			Vector2 anchored_pos = panelBtnAboveSlider.anchoredPosition;
			
			if (!BtnAboveSliderPosIsInit)
			{
				BtnAboveSliderPosIsInit = true;
				BtnAboveSliderPos = anchored_pos;
			}
			

			// While the pet is dead, the panel is raised by sliderHight from its original y: an
			// original y of 40 and a sliderHight of 30 give 70, and a living pet restores 40.
			anchored_pos.y = tameAlive ? BtnAboveSliderPos.y : BtnAboveSliderPos.y + sliderHight;
			panelBtnAboveSlider.anchoredPosition = anchored_pos;
		}
	}

	public void AddHPButton()
	{
		// Does nothing unless the button is shown, that is, unless HP is under half.
		if (!HPAddButton.activeSelf)
			return;

		PlayerItemsTemplate item = MyPlayer.instance.items.GetItemWithStat(StatEnum.HP);

		if (item != null)
		{
			MyPlayer.instance.UseItem(item);
		}
		else
		{
			ShowPanelAddStatFromReward(enumSelectSlider.HP);
		}
	}

	public void AddFoodButton()
	{
		if (!FoodAddButton.activeSelf) return;

		PlayerItemsTemplate item = MyPlayer.instance.items.GetItemWithStat(StatEnum.FOOD);

		if (item != null)
		{
			MyPlayer.instance.UseItem(item);
		}
		else
		{
			ShowPanelAddStatFromReward(enumSelectSlider.FOOD);
		}
	}

	public void AddPetHPButton()
	{
		if (!petHPAddButton.activeSelf) return;

		PlayerItemsTemplate item = MyPlayer.instance.items.GetItemWithStat(StatEnum.FOOD);

		if (item != null)
		{
			MyPlayer.instance.UseItemPet(item);
		}
		else
		{
			ShowPanelAddStatFromReward(enumSelectSlider.DINO_HP);
		}
	}
	
	/// <summary>
	/// selectSlider is read later by BtnAddStatYes to choose the video placement.
	/// </summary>
	void ShowPanelAddStatFromReward(enumSelectSlider clickSlider)
	{
		selectSlider = clickSlider;
		panelAddStat.SetActive(true);
	}

	public void RewardVideoAddHp()
	{
		BtnAddStatNo();
		// Adds an amount equal to MAX_HP.
		MyPlayer.instance.AddHP("reward_add", MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_HP), false);
	}

	public void RewardVideoAddFood()
	{
		BtnAddStatNo();
		MyPlayer.instance.AddFood(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_FOOD));
	}

	public void RewardVideoAddDinoHp()
	{
		BtnAddStatNo();
		MyPlayer.instance.pet.AddHP(MyPlayer.instance.pet.MAX_HP);
	}
	
	/// <summary>
	/// Yes button on background
	/// </summary>
	public void BtnAddStatYes()
	{
		// A failed video request raises VideoNotLoad with the same placement name; this method
		// does not close the panel in either case.
		switch (selectSlider)
		{
			case enumSelectSlider.HP:
				if (!MyAppodeal.showRewardedVideo("Add_HP", string.Empty))
					WorldEvents.VideoNotLoad("Add_HP");
				break;
			case enumSelectSlider.FOOD:
				if (!MyAppodeal.showRewardedVideo("Add_Food", string.Empty))
					WorldEvents.VideoNotLoad("Add_Food");
				break;
			case enumSelectSlider.DINO_HP:
				if (!MyAppodeal.showRewardedVideo("Add_Dino_HP", string.Empty))
					WorldEvents.VideoNotLoad("Add_Dino_HP");
				break;
			default:
				break;
		}
	}

	public void BtnAddStatNo()
	{
		panelAddStat.SetActive(false);
		Debug.Log("Close window " + panelAddStat.activeSelf);
	}
		

}
