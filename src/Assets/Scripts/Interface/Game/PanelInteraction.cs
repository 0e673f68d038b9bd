/*
 * Drives the on-screen interaction controls for a survival game: it tracks one selected world
 * object, sets the action and attack button icons to match it, and turns button presses into timed
 * actions. A selection comes from a screen tap, auto-targeting or repeated polling, then CheckAll
 * classifies it by tag and component, filling the matching reference field and checkResult. The
 * click handlers read checkResult and call ActionStartInit to store an action type and delay.
 * ActionStart, ActionEvent and ActionEnd then run that action's busy period, its effect and its
 * cooldown display. The same panel also runs the daily gift cooldown, the shop offer indicators,
 * the swimming controls and a virtual swimming axis.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Survival;
using I2.Loc;
using Survival.Core;
using Survival.GooglePlay;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class PanelInteraction : MonoBehaviour
{
	/// <summary>
	/// Period in seconds for both polling loops and for each cooldown fill tick.
	/// </summary>
	private const float WAIT_TIME = 0.1f;

	

	/// <summary>
	/// Shown while in water and hidden on ground, always in the opposite state to GroundAvtive; the
	/// swimming-mode handlers below read its first element, so it must not be empty.
	/// </summary>
	public GameObject[] SwimmingActive;
	public GameObject[] GroundAvtive;

	public bool isShow = false;
	public bool btnActionIsDown = false;
	public bool btnAttackIsDown = false;
	public Selectable btnAction;
	public bool isBusy = false;

	public JoystickController joystick;

	public Button Inventory;

	public Image imgAction;
	public Image imgAttack;
	public Sprite spHand;
	public Sprite spAxe;
	public Sprite spKirk;
	public Sprite spSword;
	public Sprite spSwordAttack;
	public Sprite spBowShoot;
	public Sprite spDropbox;
	public Sprite spSavePoint;
	public Sprite spPlayerChest;
	public Sprite spCraftPlaceFire;
	public Sprite spCraftPlaceTannery;
	public Sprite spCraftPlaceSmeltery;
	public Sprite spCraftPlaceSawmill;

	public Image imgActionCD;
	public Image imgAttackCD;

	[Header("Специальные кнопки")] public GameObject Collection;
	public Text CollectionText;
	public Text CollectionCurrentText;
	public Text CollectionOutOffText;
	public Text CollectionMaxText;

	[Header("Специальные кнопки")] public GameObject NoAdsOffer;
	public GameObject MapNasatoceratopsOffer;
	public Image SpecialOffer;
	public Image DinoOffer;
	public Image GoldenItemsOffer;

	public Button GiftButton;
	public Text GiftTimer;
	public Image GiftImage;
	public DateTime GiftEndTime;
	/// <summary>
	/// Gift cooldown in minutes, passed to UpdateGiftTimer: 1440 minutes gives a 24-hour wait after
	/// each gift.
	/// </summary>
	float GiftKD = 1440;

	/// <summary>
	/// Holds the one-second gift countdown subscription; clearing it stops the countdown.
	/// </summary>
	private CompositeDisposable _gifttimerDispose = new CompositeDisposable();
	private SpectialOfferType _offerType = SpectialOfferType.None;
	private SpectialOfferType _dinoType = SpectialOfferType.None;
	public Sprite CoinOfferSprite;
	public Sprite SapphireOfferSprite;
	public Sprite AxeOfferSprite;
	public Sprite PickaxeOfferSprite;
	public Sprite PterodactylOfferSprite;
	public Sprite KentrosaurusOfferSprite;

	public GameObject OfferPanel;

	/// <summary>
	/// Currently selected world transform, or null; every reference field below is filled only for
	/// the kind of object CheckAll matched, and ClearSelectObject resets them all together.
	/// </summary>
	private Transform selectObject;
	private UniqueObject _uniqueObject;
	private ResourcesTemplate _selectResource;
	private SavePoint savePoint;
	private PlayerChest playerChest;
	private CraftPlace craftPlace;
	private DropboxController dropboxController;

	/// <summary>
	/// Kind of object last matched by CheckAll; the click handlers branch on this, not on which
	/// reference fields happen to be non-null.
	/// </summary>
	private CheckResult checkResult;

	public enum CheckResult { None, Animal, Resource, DropboxObject, SavePoint, PlayerChest, CraftPlace };

	// SWIMMING VIRTUAL AXES FOR UNDERWATER SWIMMING
	public const string SWIMMING_AXIS_NAME = "SwimmingVirtualAxis";
	/// <summary>
	/// Created in OnEnable and removed in OnDisable; the move-button handlers rely on it being
	/// registered in between.
	/// </summary>
	CrossPlatformInputManager.VirtualAxis m_swimmingVirtualAxis;

	void OnEnable()
	{
		isShow = true;

		// Both polls run every 0.1 s while the panel is enabled and are cancelled by name in
		// OnDisable, so the method names here must stay in step with the strings there.
		InvokeRepeating("AutoTargetRepeating", WAIT_TIME, WAIT_TIME);
		InvokeRepeating("CheckDistanceRepeating", WAIT_TIME, WAIT_TIME);

		Events.instance.AddListener<EventResourceDespawn>(ActionResourceDespawn);
		Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawn);
		Events.instance.AddListener<EventItemEqip>(ActionEqipItem);
		Events.instance.AddListener<EventBuildingSpawn>(BuildingSpawnListener);
		Events.instance.AddListener<EventBuildingDespawn>(BuildingDespawnListener);
		Events.instance.AddListener<EventDropItemDestroy>(DropItemDestroyEventListener);

		// Must run before any swimming move button is pressed, since those handlers update this
		// axis.
		CreateVirtualAxes();
		UpdateIndicator();
	}

	public void SetIndicators()
	{
		UpdateGoldenWeapon();
		UpdateDinoIndicator();
	}
	
	#region SpecialOffersIndicators

	/// <summary>
	/// Shows the golden items indicator unless the player owns all three golden tools; it is left
	/// untouched during the gift-and-joystick tutorial step.
	/// </summary>
	public void UpdateGoldenWeapon()
	{
		if (TutorialController.instance != null && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.GiftAndJoystic) return;
		GoldenItemsOffer.transform.parent.gameObject.SetActive(true);
		if (MyPlayer.instance.items.GetItemWithName("Golden_Axe") != null && MyPlayer.instance.items.GetItemWithName("Golden_Pickaxe") != null && MyPlayer.instance.items.GetItemWithName("Golden_Sword") != null)
		{
			GoldenItemsOffer.transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void UpdateNoads()
	{
		NoAdsOffer.SetActive(true);
	}

	public void UpdateMapNasatoceratopsOffer()
	{
		MapNasatoceratopsOffer.SetActive(true);
	}
	
	/// <summary>
	/// Starts a countdown to an absolute end time: the button is disabled and its image dimmed to
	/// half alpha, and any running countdown is cleared before the new one-second tick is added.
	/// </summary>
	public void StartGiftTimer(DateTime end)
	{
		GiftButton.interactable = false;
		GiftImage.color = new Color(GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 0.5f);
		_gifttimerDispose.Clear();
		GiftEndTime = end;
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
			.Subscribe(x => UpdateGifttimer(end))
			.AddTo(_gifttimerDispose);
	}

	/// <summary>
	/// Ends the cooldown at once: restores the button and full alpha, stops ticking, and records
	/// the current network time as the end time.
	/// </summary>
	public void StopGiftTimer()
	{
		GiftButton.interactable = true;
		GiftImage.color = new Color(GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 1f);
		GiftTimer.text = string.Empty;
		_gifttimerDispose.Clear();
		GiftEndTime = MyNetworkTime.Instance.GetTimeUTC();
	}
	
	/// <summary>
	/// Starts a cooldown measured from the current network time, in minutes: with 1440 the end time
	/// is 24 hours ahead.
	/// </summary>
	private void UpdateGiftTimer(float time)
	{
		GiftButton.interactable = false;
		GiftImage.color = new Color(GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 0.5f);
		var end = MyNetworkTime.Instance.GetTimeUTC().AddMinutes(time);
		GiftEndTime = end;
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
			.Subscribe(x => UpdateGifttimer(end))
			.AddTo(_gifttimerDispose);
	}
	
	/// <summary>
	/// Runs once a second; as soon as less than one second remains it stops its own subscription
	/// and re-enables the gift button, otherwise it shows the remaining time.
	/// </summary>
	private void UpdateGifttimer(DateTime end)
	{
		DateTime current = MyNetworkTime.Instance.GetTimeUTC();
		TimeSpan span = end - current;
		if (span.TotalSeconds < 1f)
		{
			_gifttimerDispose.Clear();
			GiftButton.interactable = true;
			GiftImage.color = new Color(GiftImage.color.r, GiftImage.color.g, GiftImage.color.b, 1f);
			GiftTimer.text = string.Empty;
			return;
		}

		GiftTimer.text = TimerFormat(span);
	}

	/// <summary>
	/// Days are folded into hours and leading zero fields are dropped, e.g. 1 day 2 h 5 min 7 s
	/// gives "26:05:07", 3 min 9 s gives "03:09", and 45 s gives "45".
	/// </summary>
	private string TimerFormat(TimeSpan span)
	{
		StringBuilder builder = new StringBuilder();
		int hours = span.Days * 24 + span.Hours;
		if (hours > 0)
		{
			builder.Append(hours);
			builder.Append(':');
		}

		// Minutes are also written when hours exist, so 2 h 0 min 4 s gives "2:00:04" rather than
		// "2:04".
		if (span.Minutes > 0 || hours > 0)
		{
			string m = span.Minutes.ToString();
			if (span.Minutes < 10)
			{
				m = "0" + span.Minutes;
			}

			builder.Append(m);
			builder.Append(':');
		}

		string s = span.Seconds.ToString();
		if (span.Seconds < 10)
		{
			s = "0" + span.Seconds;
		}

		builder.Append(s);

		return builder.ToString();
	}

	/// <summary>
	/// Advertises the first untamed pet in a fixed order, Pterodactyl then Kentrosaurus, and hides
	/// the indicator once both are tamed.
	/// </summary>
	public void UpdateDinoIndicator()
	{
		if (TutorialController.instance != null && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.GiftAndJoystic) return;
		DinoOffer.transform.parent.gameObject.SetActive(true);
		if (!MyPlayer.instance.petCollection.isTame("Pterodactyl"))
		{
			_dinoType = SpectialOfferType.Pterodactyl;
			DinoOffer.sprite = PterodactylOfferSprite;
			return;
		}

		if (!MyPlayer.instance.petCollection.isTame("Kentrosaurus"))
		{
			_dinoType = SpectialOfferType.Kentrosaurus;
			DinoOffer.sprite = KentrosaurusOfferSprite;
			return;
		}
		
		DinoOffer.transform.parent.gameObject.SetActive(false);
		_dinoType = SpectialOfferType.None;
	}

	#endregion
	
	/// <summary>
	/// Refreshes the shop badge and the special offer button from the shop panel; it does nothing
	/// until SceneOption exists or while the gift-and-joystick tutorial step is active.
	/// </summary>
	public void UpdateIndicator()
	{
		if (SceneOption.instance== null || (TutorialController.instance != null && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.GiftAndJoystic)) return;
		bool MyOffer = SceneOption.instance.panelShop.CheckShopIndicator();
		_offerType = SceneOption.instance.panelShop.CheckSpecialOffer();
		// There is no default case, so an offer type not listed here leaves the button's
		// visibility and sprite as they were.
		switch (_offerType)
		{
			case SpectialOfferType.Sapphire :
				SpecialOffer.transform.parent.gameObject.SetActive(true);
				SpecialOffer.sprite = SapphireOfferSprite;
				break;
			case SpectialOfferType.Gold :
				SpecialOffer.transform.parent.gameObject.SetActive(true);
				SpecialOffer.sprite = CoinOfferSprite;
				break;
			case SpectialOfferType.Axe :
				SpecialOffer.transform.parent.gameObject.SetActive(true);
				SpecialOffer.sprite = AxeOfferSprite;
				break;
			case SpectialOfferType.PickAxe :
				SpecialOffer.transform.parent.gameObject.SetActive(true);
				SpecialOffer.sprite = PickaxeOfferSprite;
				break;
			case SpectialOfferType.None :
				SpecialOffer.transform.parent.gameObject.SetActive(false);
				break;
		}
		SceneOption.instance.panelOption.ShopIndicator.gameObject.SetActive(MyOffer);
		SceneOption.instance.panelShop.UpdateIndicators();
	}



	/// <summary>
	/// Fills the egg counter popup from the collecting controller and hides it again after two
	/// seconds of real time, ignoring time scale.
	/// </summary>
	public void ShowCollection()
	{
		CollectionText.text = Localization.instance.getTextByKey("#Egg_Laying_take");
		CollectionCurrentText.text = CollectingController.instance.NasatoceratopsEgg.currentCount.ToString();
		CollectionOutOffText.text = Localization.instance.getTextByKey("#Of");
		CollectionMaxText.text = CollectingController.instance.NasatoceratopsEgg.maxCount.ToString();
		this.Collection.SetActive(true);
		Observable.Timer(TimeSpan.FromSeconds(2), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
		{
			this.Collection.SetActive(false);
		});
	}
	

	void OnDisable()
	{
		isShow = false;

		CancelInvoke("AutoTargetRepeating");
		CancelInvoke("CheckDistanceRepeating");

		Events.instance.RemoveListener<EventResourceDespawn>(ActionResourceDespawn);
		Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawn);
		Events.instance.RemoveListener<EventItemEqip>(ActionEqipItem);
		Events.instance.RemoveListener<EventBuildingSpawn>(BuildingSpawnListener);
		Events.instance.RemoveListener<EventBuildingDespawn>(BuildingDespawnListener);
		Events.instance.RemoveListener<EventDropItemDestroy>(DropItemDestroyEventListener);

		DestroyVirtualAxes();
	}

	/// <summary>
	/// Reacts only when the despawned object is the current selection; it is then dropped from the
	/// auto-target list too, so polling cannot pick it again.
	/// </summary>
	private void ActionResourceDespawn(EventResourceDespawn res)
	{
		if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId)
		{
			SceneIsland.instance.playerAutoTarget.RemoveResource(selectObject);
			ClearSelectObject();
		}
	}

	private void ActionAnimalDespawn(EventAnimalDespawn res)
	{
		if (_uniqueObject != null && _uniqueObject.uniqueId == res.objectUniqueId)
		{
			SceneIsland.instance.playerAutoTarget.RemoveResource(selectObject);
			ClearSelectObject();
			CheckAll();
		}
	}

	private void ActionEqipItem(EventItemEqip arg)
	{
		CheckAll();
	}

	/// <summary>
	/// Matches the destroyed drop item by id against the selected dropbox only.
	/// </summary>
	private void DropItemDestroyEventListener(EventDropItemDestroy arg)
	{
		if (dropboxController != null && arg.id == dropboxController.id)
		{
			ClearSelectObject();
			CheckAll();
		}
	}

	/// <summary>
	/// Any building spawn drops the selection whichever building it was, since a new building can
	/// change which objects are in range.
	/// </summary>
	private void BuildingSpawnListener(EventBuildingSpawn arg)
	{
		ClearSelectObject();
		CheckAll();
	}

	private void BuildingDespawnListener(EventBuildingDespawn arg)
	{
		ClearSelectObject();
		CheckAll();
	}

	/// <summary>
	/// In build mode the tap goes to the build script only. Otherwise a tap on the already selected
	/// object acts like the action button, a tap on another object in range selects it, and a tap
	/// on something out of range clears the selection.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (joystick.isBuild)
		{
			joystick.buildScript.OnPointerDown(eventData);
			return;
		}

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(eventData.position);
		if (Physics.Raycast(ray, out hit))
		{
			if (InRange(hit.transform))
			{
				if (selectObject != null && selectObject.Equals(hit.transform))
				{
					BtnActionClick();
				}
				else
				{
					selectObject = hit.transform;
					CheckAll();
				}
			}
			else
			{
				ClearSelectObject();
			}
		}
	}

	/// <summary>
	/// Checks run in a fixed order and the first match wins, so an object tagged and built as an
	/// animal is never treated as a resource. If nothing matches, the selection is cleared and
	/// false is returned.
	/// </summary>
	public bool CheckAll()
	{
		if (selectObject == null)
		{
			ClearSelectObject();
			return false;
		}

		if (CheckAnimal())
			return true;
		if (CheckResource())
			return true;
		if (CheckDropboxObject())
			return true;
		if (CheckSavePoint())
			return true;
		if (CheckPlayerChest())
			return true;
		if (CheckCraftPlace())
			return true;

		ClearSelectObject();
		return false;
	}

	private bool CheckResource()
	{
		if (!selectObject.CompareTag("Resources"))
			return false;
		// _uniqueObject is set before the later checks, so a failed match leaves it filled until
		// CheckAll clears the selection.
		_uniqueObject = selectObject.GetComponent<ResourceObject>();
		if (_uniqueObject == null)
			return false;

		_selectResource = ParseObjects.instance.resources.GetResource(_uniqueObject.typeId);
		if (_selectResource == null)
			return false;
		dropboxController = null;

		_uniqueObject.ResourceObject.OutlineObject();

		// The resource's required weapon type picks the action icon; a type other than hand,
		// pickaxe or axe makes this check fail.
		if (_selectResource.type == WeaponType.Hand)
		{
			checkResult = CheckResult.Resource;
			SetActionImage(spHand);
			return true;
		}

		if (_selectResource.type == WeaponType.Pickaxe)
		{
			checkResult = CheckResult.Resource;
			SetActionImage(spKirk);
			return true;
		}

		if (_selectResource.type == WeaponType.Axe)
		{
			checkResult = CheckResult.Resource;
			SetActionImage(spAxe);
			return true;
		}

		return false;
	}

	private bool CheckAnimal()
	{
		if (!selectObject.CompareTag("Animals"))
			return false;
		_uniqueObject = selectObject.GetComponent<AnimalObject>();
		if (_uniqueObject == null)
			return false;
		// Clearing the resource is what BtnAttackClick tests to tell an animal selection from a
		// resource one.
		_selectResource = null;

		checkResult = CheckResult.Animal;
		SetAttackImage(spSwordAttack);

		return true;
	}

	private bool CheckDropboxObject()
	{
		if (!selectObject.CompareTag("DropboxController"))
			return false;
		dropboxController = selectObject.GetComponent<DropboxController>();
		if (dropboxController == null)
			return false;

		checkResult = CheckResult.DropboxObject;
		SetActionImage(spDropbox);
		return true;
	}

	/// <summary>
	/// Save points, player chests and craft places share the "House" tag, so the component found
	/// decides which of the three checks matches.
	/// </summary>
	private bool CheckSavePoint()
	{
		if (!selectObject.CompareTag("House"))
			return false;
		savePoint = selectObject.GetComponent<SavePoint>();
		if (savePoint == null)
			return false;

		checkResult = CheckResult.SavePoint;
		SetActionImage(spSavePoint);
		return true;
	}

	private bool CheckPlayerChest()
	{
		if (!selectObject.CompareTag("House"))
			return false;
		playerChest = selectObject.GetComponent<PlayerChest>();
		if (playerChest == null)
			return false;

		checkResult = CheckResult.PlayerChest;
		SetActionImage(spPlayerChest);
		return true;
	}

	private bool CheckCraftPlace()
	{
		if (!selectObject.CompareTag("House"))
			return false;
		craftPlace = selectObject.GetComponent<CraftPlace>();
		if (craftPlace == null)
			return false;

		checkResult = CheckResult.CraftPlace;

		// Unlisted craft place types keep the previous action icon but still count as a match.
		switch (craftPlace.type)
		{
			case "Firecamp":
			case "Bonfire":
				SetActionImage(spCraftPlaceFire);
				break;
			case "Tannery":
				SetActionImage(spCraftPlaceTannery);
				break;
			case "Smeltery":
				SetActionImage(spCraftPlaceSmeltery);
				break;
			case "Sawmill":
				SetActionImage(spCraftPlaceSawmill);
				break;
		}

		return true;
	}
	
	public void BtnActionDown()
	{
		btnActionIsDown = true;
		// Both press and release are broadcast, so listeners see the held state of the action
		// button.
		WorldEvents.EventActionBtn(btnActionIsDown);
	}

	public void BtnActionUp()
	{
		btnActionIsDown = false;
		WorldEvents.EventActionBtn(btnActionIsDown);
	}

	public void BtnAttackDown()
	{
		btnAttackIsDown = true;
	}

	public void BtnAttackUp()
	{
		btnAttackIsDown = false;
	}

	/// <summary>
	/// Ignored while an action runs, in build mode, while switching weapons, or while airborne
	/// outside water. An animal selection starts a melee attack timed by the SPEED stat; anything
	/// else becomes a free swing or a shot.
	/// </summary>
	public void BtnAttackClick()
	{
		if (isBusy)
			return;

		if (joystick.isBuild)
			return;

		if (SceneIsland.instance.thirdPersonCharacter.isSwitchingWeapon)
			return;

		if (!SceneIsland.instance.thirdPersonCharacter.isGrounded && !SceneIsland.instance.thirdPersonCharacter.inWater &&
		    !SceneIsland.instance.thirdPersonCharacter.onWater)
			return;

		if (checkResult == CheckResult.Animal && _selectResource == null && _uniqueObject != null)
		{
			ActionStartInit(EnumInteractionAction.ANIMAL_ATTACK, MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED));
			UserControlPerson.instance.m_Character.AttackButtonClick();
		}
		else
		{
			ActionEmpty();
		}
	}

	public void BtnActionClick()
	{
		// The tutorial step advances before the guards below, so it moves on even if the press is
		// then ignored.
		if (MyPlayer.instance.tutorial.TutorialStep == Survival.Interface.Game.Tutorial.TutorialSteps.UseAxeFromFastSlot)
			SceneTutorial.instance.tutorialController.NextStep();

		if (isBusy)
			return;

		if (joystick.isBuild)
			return;

		if (SceneIsland.instance.thirdPersonCharacter.isSwitchingWeapon)
			return;

		if (!SceneIsland.instance.thirdPersonCharacter.isGrounded && !SceneIsland.instance.thirdPersonCharacter.inWater &&
			!SceneIsland.instance.thirdPersonCharacter.onWater)
			return;

		// Animals are attacked only through the attack button; the action button does nothing for
		// them.
		if (checkResult == CheckResult.Animal)
			return;

		if (checkResult == CheckResult.Resource)
		{
			if (dropboxController == null && _selectResource != null && _uniqueObject != null)
			{
				// The best owned tool of the type the resource needs is equipped first, so
				// gathering uses it.
				PlayerItemsTemplate maxItem = MyPlayer.instance.items.GetMaxItemByTemplateSubtype(_selectResource.type);
				MyPlayer.instance.QuickEquipItem(maxItem);

				switch (_selectResource.type)
				{
					case WeaponType.Hand :
						ActionStartInit(EnumInteractionAction.RESOURCE_TAKE, ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED);
						PlayerSound.PlayerResourcesTake();
						UserControlPerson.instance.m_Character.ActionButtonClick();
						break;
					default :
						// A weapon able to gather this resource uses the collect speed; otherwise
						// the player's SPEED stat times the action.
						if (MyPlayer.instance.CanGatherWithWeapon(_selectResource))
						{
							ActionStartInit(EnumInteractionAction.RESOURCE_ATTACK,
								ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED);
						}
						else {
							ActionStartInit(EnumInteractionAction.RESOURCE_ATTACK_OTHER, MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED));
						}
						UserControlPerson.instance.m_Character.AttackButtonClick();
						break;
				}
			}
		}
		else if (checkResult == CheckResult.DropboxObject)
		{
			if (dropboxController != null)
			{
				DropBox box = MyPlayer.instance.dropBox.Get(dropboxController.id);
				WorldEvents.LootOpenBox(box);
			}
		}
		else if (checkResult == CheckResult.PlayerChest)
		{
			if (playerChest != null)
			{
				playerChest.Open();
			}
		}
		else if (checkResult == CheckResult.SavePoint)
		{
			if (savePoint != null)
			{
				// The position of the selected house is sent as the new bed position.
				WorldEvents.SaveBedPosition((SerializableVector3) selectObject.position);
			}
		}
		else if (checkResult == CheckResult.CraftPlace)
		{
			if (craftPlace != null)
			{
				craftPlace.Open();
			}
		}
	}

	/// <summary>
	/// Melee is used unless a shooting weapon is equipped and the shoot controller reports it can
	/// attack.
	/// </summary>
	private void ActionEmpty()
	{
		if (!MyPlayer.instance.items.ShootingWeaponIsEqiped() || !ShootController.instance.CanAttack())
		{
			ActionStartInit(EnumInteractionAction.ATTACK_FREE, MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED));
			UserControlPerson.instance.m_Character.AttackButtonClick();
		}
		else
		{
			ActionStartInit(EnumInteractionAction.SHOOT, MyPlayer.instance.GetShootingWeaponStat(StatEnum.SPEED));
			UserControlPerson.instance.m_Character.AttackDistanceButtonClick();
		}
	}

	private float _defAttackSpeed;
	private Transform _targetTransform;

	/// <summary>
	/// Only records the pending action; the delay arrives in milliseconds and is kept in seconds,
	/// so 800 becomes 0.8 s. ActionStart then uses that value.
	/// </summary>
	private void ActionStartInit(EnumInteractionAction actionType, float delayMsec)
	{
		MyPlayer.instance.actionType = actionType;
		_defAttackSpeed = delayMsec / 1000f;
	}

	/// <summary>
	/// Marks the panel busy for the stored delay: the attack or action cooldown image is filled
	/// depending on the action type, and ActionEnd is scheduled.
	/// </summary>
	public void ActionStart()
	{
		isBusy = true;

		EnumInteractionAction _actionType = MyPlayer.instance.actionType;

		AnimatorClipInfo[] m_CurrentClipInfo =
			UserControlPerson.instance.m_Character.m_Animator.GetNextAnimatorClipInfo(0);

		float animDelay = m_CurrentClipInfo.Length > 0 ? m_CurrentClipInfo[0].clip.length : 1;

		delay = _defAttackSpeed;
		time = 0;

		if (_actionType == EnumInteractionAction.ANIMAL_ATTACK || _actionType == EnumInteractionAction.ATTACK_FREE ||
		    _actionType == EnumInteractionAction.SHOOT)
		{
			imgAttackCD.fillAmount = 1f;
		}
		else
		{
			imgActionCD.fillAmount = 1f;
		}

		// A pending ActionEnd from an earlier action is cancelled first, so it cannot end this one
		// early.
		CancelInvoke("ActionEnd");
		Invoke("ActionEnd", delay);

		InvokeRepeating("UpdateActionCD", WAIT_TIME, WAIT_TIME);
		
		// For melee and gathering actions the player turns toward the target on the Y axis only,
		// over 0.3 s, and the attack animation state is held for the same delay.
		if ((_actionType == EnumInteractionAction.ANIMAL_ATTACK || _actionType == EnumInteractionAction.RESOURCE_ATTACK ||
		     _actionType == EnumInteractionAction.RESOURCE_ATTACK_OTHER ||  _actionType ==EnumInteractionAction.ATTACK_FREE || 
		     _actionType == EnumInteractionAction.RESOURCE_TAKE))
		{
			if (_uniqueObject != null)
			{
				SceneIsland.instance.player.DOLookAt(_uniqueObject.transform.position, 0.3f, AxisConstraint.Y);
			}

			UserControlPerson.instance.m_Character.SetInAttackAnim(true, delay);
		}
	}

	/// <summary>
	/// Applies the stored action's effect, then resets the type to NONE so a repeated call has no
	/// effect; free swings and shots have no case here.
	/// </summary>
	public void ActionEvent()
	{
		switch (MyPlayer.instance.actionType)
		{
			case EnumInteractionAction.RESOURCE_ATTACK :
			case EnumInteractionAction.RESOURCE_ATTACK_OTHER :
			case EnumInteractionAction.RESOURCE_TAKE :
				ResourceGather();
				break;
			case EnumInteractionAction.ANIMAL_ATTACK :
				AttackAnimal();
				break;
		}

		MyPlayer.instance.actionType = EnumInteractionAction.NONE;
	}

	/// <summary>
	/// Stops the cooldown tick, frees the panel for the next click and empties both cooldown
	/// images.
	/// </summary>
	public void ActionEnd()
	{
		CancelInvoke("UpdateActionCD");

		isBusy = false;

		imgActionCD.fillAmount = 0f;
		imgAttackCD.fillAmount = 0f;
	}

	public void ResourceGather()
	{
		if (_uniqueObject == null || _selectResource == null)
			return;

		// Only axe and pickaxe gathering play a tool sound; hand gathering is silent here.
		switch (_selectResource.type)
		{
			case WeaponType.Axe:
			case WeaponType.Pickaxe:
				PlayerSound.PlayerResourcesAction(_selectResource.type);
				break;
		}

		MyPlayer.instance.ResourceGather(_uniqueObject, _selectResource);
	}

	private void AttackAnimal()
	{
		PlayerSound.PlayerAttackAnimal();
		MusicController.instance.SetMusicTypeBATTLE();
		MyPlayer.instance.PlayerAttackAnimals(_uniqueObject);
	}

	/// <summary>
	/// Icons change only while the selection is in range or nothing is selected. Passing false also
	/// disables the button and makes the player return the quick-equipped item.
	/// </summary>
	private void SetActionImage(Sprite sp, bool enbl = true)
	{
		if (!CheckDistance())
			return;
		btnAction.interactable = enbl;
		if (!enbl)
			MyPlayer.instance.QuickReturnItem();

		if (imgAction != null)
		{
			imgAction.sprite = sp;
		}
	}

	private void SetAttackImage(Sprite sp)
	{
		if (!CheckDistance())
			return;

		if (imgAttack != null)
		{
			imgAttack.sprite = sp;
		}
	}

	/// <summary>
	/// Removes the outline and resets every reference before the icons are reset, so the range
	/// check in SetAttackImage and SetActionImage sees no selection and always applies them.
	/// </summary>
	private void ClearSelectObject()
	{
		checkResult = CheckResult.None;
		if (_uniqueObject != null && _uniqueObject.ResourceObject != null)
			_uniqueObject.ResourceObject.DeOutlineObject();
		selectObject = null;
		_selectResource = null;
		_uniqueObject = null;
		dropboxController = null;
		savePoint = null;
		playerChest = null;
		craftPlace = null;

		// The idle attack icon shows a sword or a bow shot by the same rule ActionEmpty uses to
		// choose melee or shooting.
		if (!MyPlayer.instance.items.ShootingWeaponIsEqiped() || !ShootController.instance.CanAttack())
		{
			SetAttackImage(spSword);
		}
		else
		{
			SetAttackImage(spBowShoot);
		}

		SetActionImage(spHand, false);
	}

	/// <summary>
	/// Drops the selection within about 0.1 s of it leaving range, for example when the player
	/// walks away.
	/// </summary>
	private void CheckDistanceRepeating()
	{
		if (selectObject != null && SceneIsland.instance.player != null && !InRange(selectObject))
		{
			ClearSelectObject();
		}
	}

	private bool CheckDistance()
	{
		if (selectObject != null && SceneIsland.instance.player != null && !InRange(selectObject))
			return false;
		return true;
	}

	/// <summary>
	/// Casts from one unit above the player toward the target, lifted by the selection's up vector
	/// times mult. The ray length is the distance to that point, capped at the default attack range
	/// for resources or at the player's RANGE stat for anything else.
	/// </summary>
	private RaycastHit[] RayToTarget(Transform targetObj, Transform selectTransform, int mult)
	{
		Vector3 _start = SceneIsland.instance.player.position + SceneIsland.instance.player.up;
		Vector3 _end = targetObj.position + selectTransform.transform.up * mult;
		float _dist = Vector3.Distance(_start, _end);
		if (selectTransform.CompareTag("Resources"))
		{
			_dist = Mathf.Min(Vector3.Distance(_start, _end), ParseObjects.instance.defaultValue.DEFAULT_ATTACK_RANGE);
		}
		else
		{
			_dist = Mathf.Min(Vector3.Distance(_start, _end), MyPlayer.instance.stats.GetStatValue(StatEnum.RANGE));
		}

		_end = _end - _start;

		Debug.DrawRay(_start, _end, Color.red);

		int mask = LayerMask.GetMask("Terrain", "NPC", "Buildings", "Resources", "ResourcesBig", "StaticBig",
			"StaticSmall", "Default");
		Ray ray = new Ray(_start, _end);
		return Physics.RaycastAll(ray, _dist, mask);
	}

	/// <summary>
	/// Uses a child named TargetObject as the aim point if there is one. The target counts as in
	/// range only if one of two rays, at the target or one unit above it, hits a collider with the
	/// selection's tag within the capped length. Every hit on the upper ray must also be the player
	/// or that tag, so any other collider in the way blocks it. A tagged collider beyond the cap is
	/// never reached, which counts as out of range.
	/// </summary>
	private bool InRange(Transform selectTransform)
	{
		if (selectTransform == null || SceneIsland.instance.player == null)
			return false;
		Transform targetObj = selectTransform.Find("TargetObject");
		if (targetObj == null)
		{
			targetObj = selectTransform;
		}

		var dist = Vector3.Distance(targetObj.position, SceneIsland.instance.player.position);

		RaycastHit[] hits0 = RayToTarget(targetObj, selectTransform, 0);
		RaycastHit[] hits1 = RayToTarget(targetObj, selectTransform, 1);

		if (!(hits0.AsEnumerable().Where(q => q.collider.CompareTag(selectTransform.tag)).Any() ||
		      hits1.AsEnumerable().Where(q => q.collider.CompareTag(selectTransform.tag)).Any()))
		{
			return false;
		}

		foreach (RaycastHit hit in hits1)
		{
			if (!hit.collider.CompareTag("Player") && !hit.collider.CompareTag(selectTransform.tag))
				return false;
		}

		return true;
	}


	/// <summary>
	/// Cooldown length in seconds and time elapsed so far, reset by ActionStart and advanced by
	/// UpdateActionCD.
	/// </summary>
	float delay;
	float time;

	/// <summary>
	/// Each 0.1 s tick drains only the image that ActionStart filled, since the other stays at
	/// zero; with a 0.8 s delay the fill is 0.5 after four ticks.
	/// </summary>
	void UpdateActionCD()
	{
		time += WAIT_TIME;

		if (imgActionCD.fillAmount > 0)
		{
			imgActionCD.fillAmount = 1 - (time / delay);
		}

		if (imgAttackCD.fillAmount > 0)
		{
			imgAttackCD.fillAmount = 1 - (time / delay);
		}
	}

	/// <summary>
	/// Held buttons repeat their click every 0.1 s, and the busy guard in the handlers keeps this
	/// from restarting an action already running.
	/// </summary>
	void AutoTargetRepeating()
	{
		if (btnActionIsDown)
		{
			BtnActionClick();
		}

		if (btnAttackIsDown)
		{
			BtnAttackClick();
		}

		if (MyGameManager.autoTarget)
		{
			Transform autoTarget = null;

			// With a selection, it switches to the first in-range animal in the auto-target list
			// and keeps the current target if no animal is in range. Without a selection, it asks
			// the list for a resource.
			if (selectObject != null || (_uniqueObject != null && _selectResource != null))
			{
				List<Transform> list = new List<Transform>();

				foreach (Transform t in SceneIsland.instance.playerAutoTarget.Resources)
				{
					if (InRange(t))
						list.Add(t);
				}

				if (list.Count <= 0)
					return;
				foreach (Transform t in list)
				{
					if (t.CompareTag("Animals"))
					{
						autoTarget = t;
						break;
					}
				}
			}
			else if (SceneIsland.instance)
			{
				autoTarget = SceneIsland.instance.playerAutoTarget.GetResource();
			}

			if (autoTarget != null)
			{
				selectObject = autoTarget;
				CheckAll();
			}
		}
	}

	/// <summary>
	/// Opening the bag during the inventory tutorial step advances the tutorial to the dino
	/// inventory step.
	/// </summary>
	public void OpenInventory()
	{
        SceneOption.instance.panelOption.ShowGroup(OptionTabs.Bag);
        if (TutorialController.instance.IsActive && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Inventory)
        {
            MyAnalytics.Tutorial(4);
            TutorialController.instance.SetStep(TutorialController.TutorialSteps.DinoInventory);
        }

    }

	public void OnWaterEnter()
	{
		foreach (var swimminActive in SwimmingActive)
		{
			swimminActive.SetActive(true);
		}

		foreach (var groundActive in GroundAvtive)
		{
			groundActive.SetActive(false);
		}
	}

	public void OnGroundEnter()
	{
		foreach (GameObject swimminActive in SwimmingActive)
		{
			swimminActive.SetActive(false);
		}

		foreach (GameObject groundActive in GroundAvtive)
		{
			groundActive.SetActive(true);
		}
	}

	public void BuildButtonOn()
	{
		SceneController.instance.tutorialObject.bntbuild.SetActive(true);
	}

	public void BuildButtonOff()
	{
		SceneController.instance.tutorialObject.bntbuild.SetActive(false);
	}

	/// <summary>
	/// On the surface the first swimming control stops taking input and becomes transparent;
	/// UnderWaterSwimming restores it.
	/// </summary>
	public void OnWaterSwimming()
	{
		SwimmingActive.First().GetComponent<EventTrigger>().enabled = false;
		SwimmingActive.First().GetComponent<Image>().color = Color.clear;
	}

	public void UnderWaterSwimming()
	{
		SwimmingActive.First().GetComponent<EventTrigger>().enabled = true;
		SwimmingActive.First().GetComponent<Image>().color = Color.white;
	}

	void CreateVirtualAxes()
	{
		m_swimmingVirtualAxis = new CrossPlatformInputManager.VirtualAxis(SWIMMING_AXIS_NAME);
		CrossPlatformInputManager.RegisterVirtualAxis(m_swimmingVirtualAxis);
	}

	void DestroyVirtualAxes()
	{
		CrossPlatformInputManager.UnRegisterVirtualAxis(SWIMMING_AXIS_NAME);
		m_swimmingVirtualAxis.Remove();
	}

	/// <summary>
	/// Up and down presses set the swimming axis to +1 or -1, and releasing either button returns
	/// it to 0.
	/// </summary>
	public void BtnMoveUpPointerDown()
	{
		m_swimmingVirtualAxis.Update(1f);
		CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, m_swimmingVirtualAxis.GetValue);
	}

	public void BtnMoveDownPointerDown()
	{
		m_swimmingVirtualAxis.Update(-1f);
		CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, m_swimmingVirtualAxis.GetValue);
	}

	public void BtnMovePointerUp()
	{
		m_swimmingVirtualAxis.Update(0f);
		CrossPlatformInputManager.SetAxis(SWIMMING_AXIS_NAME, m_swimmingVirtualAxis.GetValue);
	}

	/// <summary>
	/// Losing focus releases both held buttons so auto-repeat stops, and broadcasts the action
	/// button release.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		if (!focusStatus)
		{
			btnActionIsDown = false;
			btnAttackIsDown = false;

			WorldEvents.EventActionBtn(btnActionIsDown);
		}
	}

	[Header("Для туториала")] public Transform _giftArrowPosition;
	public Transform _inventoryArrowPosition;
	public GameObject _joystick;

	/// <summary>
	/// Hides the no-ads indicator, opens the shop on the special offer at page 1 of the gold
	/// scroller, and logs the view and the click.
	/// </summary>
	public void OnNoadsOfferButtonClick()
	{
		NoAdsOffer.SetActive(false);
		SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
		SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
		SceneOption.instance.panelShop.shopGold.PageScroller.ShowPage(1);
		MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
		MyAnalytics.BtnOfferNoAds();
	}
	
	
	public void OnMapNasatoceratopsOfferButtonClick()
	{
		MapNasatoceratopsOffer.SetActive(false);
		SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
		SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
		SceneOption.instance.panelShop.shopGold.PageScroller.ShowPage(1);
		MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
	}
	
	
	/// <summary>
	/// Hides the dino indicator and re-evaluates it after five minutes of real time, so it comes
	/// back while a pet is still untamed.
	/// </summary>
	public void OnDinoOfferButtonClick()
	{
		DinoOffer.transform.parent.gameObject.SetActive(false);
		SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
		SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
		MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
		Observable.Timer(TimeSpan.FromMinutes(5), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
		{
			UpdateDinoIndicator();
		});
	}
	
	/// <summary>
	/// Same as the dino offer: the golden items indicator is re-checked after five minutes of real
	/// time.
	/// </summary>
	public void OnGoldenItemsOfferButtonClick()
	{
		GoldenItemsOffer.transform.parent.gameObject.SetActive(false);
		SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
		SceneOption.instance.panelShop.OpenSpecialOffer(SpectialOfferType.Special);
		MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
		Observable.Timer(TimeSpan.FromMinutes(5), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
		{
			UpdateGoldenWeapon();
		});
	}

	public void OnButtonSpecialOfferClick()
	{
		SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
		SceneOption.instance.panelShop.OpenSpecialOffer(_offerType);
		MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "ANNOUNCEMENT", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
	}

	/// <summary>
	/// During the gift-and-joystick tutorial step the gift is 100 DodoEgg items and the tutorial
	/// moves on to the inventory step; otherwise it is 400 gold. Both cases log the gift with the
	/// next day count and start the 1440-minute cooldown.
	/// </summary>
	public void OnGiftClick()
	{
		if (TutorialController.instance.IsActive && TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.GiftAndJoystic)
		{
			MyAnalytics.Tutorial(2);
			TutorialController.instance.SetStep(TutorialController.TutorialSteps.Inventory);
			RewardPanel.Instance.Show(new[] { new ShopTemplateActionsItems("DodoEgg", 100, false) }, null, null,
				Currency.GOLD, new ActionEntityWhereFromShop());
		}
		else
		{
			ShopTemplateActionsMoney[] giftMoney = { new ShopTemplateActionsMoney("GOLD", Currency.GOLD, 400, false) };
			RewardPanel.Instance.Show(null, giftMoney, null, Currency.GOLD, new ActionEntityWhereFromShop());
			MyAnalytics.AddCurrency(giftMoney, "Gift");
		}

		MyAnalytics.DailyGift(MyPlayer.instance.statistic.daysCount+1);
		UpdateGiftTimer(GiftKD);
	}
}
