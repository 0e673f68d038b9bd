/*
 * Polls the pet's riding flag each frame and swaps the player's action buttons for the riding
 * group when it changes. It also runs the attack cooldown fill and a virtual input axis named
 * FLYING_AXIS_NAME, which the up and down buttons set to 1 or -1 and release resets to 0. The axis
 * is registered in OnEnable and removed in OnDisable, which also stops pending cooldown invokes.
 * Water and ground callbacks choose which button group shows.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// Кнопки езды на питомце: атака с откатом, вверх/вниз (полёт и плавание), суша или вода
public class PanelInteractionRide : MonoBehaviour
{
	private const float WAIT_TIME = 0.1f;
	public const string FLYING_AXIS_NAME = "FlyingVirtualAxis";

	public GameObject[] SwimmingActive = new GameObject[0];
	public GameObject[] GroundActive = new GameObject[0];
	public GameObject rideGroup;
	public GameObject[] hideOnRide = new GameObject[0];
	public Image imgAttackCD;

	private CrossPlatformInputManager.VirtualAxis flyingAxis;
	private float delay;
	private float time;
	private bool isRiding;

	void OnEnable()
	{
		// Starts as the opposite of the real flag, so the first Update always sees a change and
		// applies the button layout.
		isRiding = !MyPlayer.instance.pet.isRiding;
		flyingAxis = new CrossPlatformInputManager.VirtualAxis(FLYING_AXIS_NAME);
		CrossPlatformInputManager.RegisterVirtualAxis(flyingAxis);
	}

	void OnDisable()
	{
		CrossPlatformInputManager.UnRegisterVirtualAxis(FLYING_AXIS_NAME);
		flyingAxis.Remove();
		CancelInvoke();
		imgAttackCD.fillAmount = 0f;
	}

	// верхом - кнопки езды вместо кнопок игрока
	void Update()
	{
		bool riding = MyPlayer.instance.pet.isRiding;
		if (riding == isRiding)
		{
			return;
		}
		isRiding = riding;
		rideGroup.SetActive(riding);
		foreach (GameObject go in hideOnRide)
		{
			go.SetActive(!riding);
		}
		if (riding)
		{
			// Mounting always starts with the ground group; the water callbacks switch it later.
			OnGroundEnter();
		}
	}

	public void BtnAttackClick()
	{
		TameManager tameManager = SceneIsland.instance.tameManager;
		if (tameManager.petController == null || tameManager.petController.isBusy || !tameManager.petController.template.tame.can_attack)
		{
			return;
		}
		tameManager.AttackButtonClick();
	}

	/// <summary>
	/// The fill starts full and drops every WAIT_TIME seconds: with delay 1, after 0.5 s the fill
	/// is 0.5; ActionAttackEnd at delay stops the ticks and clears it.
	/// </summary>
	public void ActionAttackStart(float delay)
	{
		this.delay = delay;
		time = 0f;
		imgAttackCD.fillAmount = 1f;
		// Cancelling first drops any cooldown still running from an earlier attack.
		CancelInvoke();
		InvokeRepeating("UpdateAttackCD", WAIT_TIME, WAIT_TIME);
		Invoke("ActionAttackEnd", delay);
	}

	void UpdateAttackCD()
	{
		time += WAIT_TIME;
		// A zero or negative delay shows an empty fill instead of dividing by zero.
		imgAttackCD.fillAmount = delay > 0f ? Mathf.Max(0f, 1f - time / delay) : 0f;
	}

	void ActionAttackEnd()
	{
		CancelInvoke("UpdateAttackCD");
		imgAttackCD.fillAmount = 0f;
	}

	public void OnWaterEnter()
	{
		SetGroups(true);
	}

	public void OnGroundEnter()
	{
		SetGroups(false);
	}

	// на поверхности кнопка "вверх" не нужна, под водой - нужна
	public void OnWaterSwimming()
	{
		SetUpButton(false);
	}

	public void UnderWaterSwimming()
	{
		SetUpButton(true);
	}

	public void BtnMoveUpPointerDown()
	{
		flyingAxis.Update(1f);
	}

	public void BtnMoveDownPointerDown()
	{
		flyingAxis.Update(-1f);
	}

	public void BtnMovePointerUp()
	{
		flyingAxis.Update(0f);
	}

	void SetGroups(bool inWater)
	{
		foreach (GameObject go in SwimmingActive)
		{
			go.SetActive(inWater);
		}
		foreach (GameObject go in GroundActive)
		{
			go.SetActive(!inWater);
		}
	}

	/// <summary>
	/// Treats the first SwimmingActive element as the up button: it is made transparent and its
	/// trigger disabled, without deactivating the object.
	/// </summary>
	void SetUpButton(bool value)
	{
		if (SwimmingActive.Length == 0)
		{
			return;
		}
		EventTrigger trigger = SwimmingActive[0].GetComponent<EventTrigger>();
		if (trigger != null)
		{
			trigger.enabled = value;
		}
		Image image = SwimmingActive[0].GetComponent<Image>();
		if (image != null)
		{
			image.color = value ? Color.white : Color.clear;
		}
	}
}
