/*
 * Runs an in-game tutorial on a UI overlay: one main sequence plus separate quest sequences
 * (apple, energy, rope, bonfire, hunt, dino), each stored as an enum step on
 * MyPlayer.instance.tutorial. Each Set*Step method first refuses a step at or below the stored one
 * unless CanBreakStep is set. It then stores the step, loads localized text keyed by the step
 * number plus one and stops running coroutines. Last, it moves the dimming mask, hand pointer and
 * text boxes and starts highlight effects for that step. The matching NextStep* method calls
 * ResetStepValues, which undoes those effects and re-enables disabled panels, then moves to the
 * next enum value. Steps advance on player clicks when CanSkip is set, on one-shot event
 * listeners, on the goal slider reaching zero, or from target-tracking coroutines. The End step
 * calls ShowAllObject, which restores the normal HUD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MSystem.Utility;
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Interface.RewardedChest;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Tutorial
{
	/// <summary>
	/// Keeps one step per tutorial line on the shared MyPlayer tutorial object rather than on this
	/// component, so the step survives when this overlay is disabled and re-enabled.
	/// </summary>
	public class TutorialController : MonoBehaviour
	{
		/// <summary>
		/// Dimming mask whose anchored position and size frame the area the player should look at;
		/// UpdateBack scales its vertical values by the screen aspect.
		/// </summary>
		public RectTransform Back;

		/// <summary>
		/// Pointer hand placed and tweened through UpdateHand.
		/// </summary>
		public HandTween Hand;

		public TutorialMessagePanel MessagePanel;

		public TutorialMessagePanel SmallMessagePanel;

		/// <summary>
		/// Main text box that shows Description; UpdateTextPosition moves it and always makes it
		/// visible.
		/// </summary>
		public GameObject TextBack;

		public TutorialNextStepPanel TextBackNext;

		public Button TextBackButton;

		public Text Description;

		public Text DescriptionNext;

		public GameObject ShineEffectGameObject;

		public GameObject GradientEffectGameObject;

		public GameObject GlowEffectGameObject;

		public Sprite SmallGlowSprite;

		public Sprite InventoryButtonSprite;

		public Sprite CraftButtonSprite;

		public Sprite DinoButtonSprite;

		public Sprite InstrumentsButtonSprite;

		public Sprite SlotGlowSprite;

		public Sprite AxeGlowSprite;

		public Sprite AppleGlowSprite;

		public Sprite RopeGlowSprite;

		public Sprite MenuSlotGlowSprite;

		/// <summary>
		/// Scene object assigned in the inspector; not read by any method here.
		/// </summary>
		public GameObject AxeTarget;

		public Color GlowTabColor;

		public Color GlowAxeSlotColor;

		public Color GlowFastSlotColor;

		public Material GlowMaterial;

		public Material GlowFastSlotMaterial;

		public Material GradientMaterial;

		public Slider GoalSlider;

		public Text GoalText;

		public GameObject GiftTutorial;

		/// <summary>
		/// Transforms scaled, shaken or pulsed by the effect methods; RemoveHighlightEffect kills
		/// their tweens and restores scale 1 and identity rotation.
		/// </summary>
		private List<Transform> _highlightedImages = new List<Transform>();

		/// <summary>
		/// Images whose material GradientEffect swapped for GradientMaterial; RemoveHighlightEffect
		/// kills the material tweens and sets their material to null so they fall back to the
		/// default UI material.
		/// </summary>
		private List<Image> _GradientImages = new List<Image>();

		/// <summary>
		/// Glow clones made by GlowEffect, destroyed by RemoveGlowEffect; the inactive template
		/// itself is never added here.
		/// </summary>
		private List<GameObject> _glowObjects = new List<GameObject>();

		/// <summary>
		/// Endlessly restarting glow sequences, killed together with the clones.
		/// </summary>
		private List<Sequence> _glowSequences = new List<Sequence>();

		/// <summary>
		/// Panels whose Buttons, Toggles and click triggers were switched off for the current step;
		/// ResetStepValues turns each back on and empties the list.
		/// </summary>
		private List<Transform> _disabledPanels = new List<Transform>();

		/// <summary>
		/// Self-restarting sequences from ShakeEffect; RemoveHighlightEffect kills them.
		/// </summary>
		private List<Sequence> _shakeSequence = new List<Sequence>();

		/// <summary>
		/// Last nearest target found by a tracking coroutine, already raised above the object;
		/// CheckToTarget measures the player's distance to it, so CutTree depends on the value
		/// FindTree left here.
		/// </summary>
		private Vector3 targetPosition;

		private RectTransform _textRect;

		private RectTransform _textRectNext;

		/// <summary>
		/// The panel SetPanelEnable works on; callers point it at a panel first, and after
		/// ResetStepValues it still points at the last panel re-enabled.
		/// </summary>
		private Transform _currentPanel;

		/// <summary>
		/// Material whose color and alpha the glow tweens change; GlowEffect switches it per
		/// target, and because it is a shared material asset, the color change shows on every image
		/// using it.
		/// </summary>
		private Material _glowEffectMaterial;

		/// <summary>
		/// Overlay size captured in OnEnable; its width/height ratio rescales the vertical
		/// coordinates passed to UpdateHand and UpdateBack.
		/// </summary>
		private Vector2 _panelSize;

		private GameObject _targetRing;

		private Transform _shakeTransform;

		/// <summary>
		/// Number of items the cut-tree step asks for; the slider text runs from "0 / 3" to "3 /
		/// 3".
		/// </summary>
		private const int Goal = 3;

		/// <summary>
		/// Type id the current tracking coroutine is searching for.
		/// </summary>
		private int _searchTypeId;

		/// <summary>
		/// Reads the overlay size and caches rect and material references before any step runs,
		/// since UpdateHand, UpdateBack and UpdateTextPosition use them.
		/// </summary>
		private void OnEnable()
		{
			_panelSize = GetComponent<RectTransform>().rect.size;
			// Clears the stored step so the SetStep guard below compares against None, not against
			// a step left from an earlier session.
			MyPlayer.instance.tutorial.TutorialStep = Survival.Interface.Game.Tutorial.TutorialSteps.None;
			_textRect = TextBack.GetComponent<RectTransform>();
			_textRectNext = TextBackNext.GetComponent<RectTransform>();
			_glowEffectMaterial = GlowEffectGameObject.GetComponent<Image>().material;
			// A tutorial already marked finished goes straight to End, which calls ShowAllObject
			// to bring the full HUD back.
			if (MyPlayer.instance.tutorial.tutorialQuest)
			{
				SetStep(Survival.Interface.Game.Tutorial.TutorialSteps.End);
				return;
			}
			// Hides the normal controls so each step can reveal only what it teaches;
			// ShowAllObject turns them all back on.
			SceneController.instance.tutorialObject.PanelSliders.SetActive(false);
			SceneController.instance.tutorialObject.BtnAction.SetActive(false);
			SceneController.instance.tutorialObject.bntbuild.SetActive(false);
			SceneController.instance.tutorialObject.panelJoystick.SetActive(false);
			GoalSlider.gameObject.SetActive(false);
			Back.gameObject.SetActive(true);
			Hand.gameObject.SetActive(true);
			TextBack.SetActive(true);
			MyPlayer.instance.tutorial.tutorialQuest = false;
			SetStep(Survival.Interface.Game.Tutorial.TutorialSteps.CameraMovement);
		}

		/// <summary>
		/// Polls input each frame for the two ways to move forward without a listener.
		/// </summary>
		private void Update()
		{
			// CanSkip is set only by the HouseFilter step and cleared by every SetStep call, so
			// only during that step does any mouse click advance.
			if (MyPlayer.instance.tutorial.CanSkip && Input.GetMouseButtonDown(0))
			{
				NextStep();
			}
			// Tab jumps to End, skipping the rest of the main tutorial.
			if (Input.GetKeyDown(KeyCode.Tab))
			{
				SetStep(Survival.Interface.Game.Tutorial.TutorialSteps.End);
			}
		}

		/// <summary>
		/// Puts every tutorial line back to None so later Set*Step calls pass the "not at or below
		/// the stored step" guard again, then resets the player control steps and re-enables the
		/// option panel.
		/// </summary>
		public void ResetStep()
		{
			MyPlayer.instance.tutorial.TutorialStep = Survival.Interface.Game.Tutorial.TutorialSteps.None;
			MyPlayer.instance.tutorial.AppleQuestTutorialStep = AppleQuestTutorialStep.None;
			MyPlayer.instance.tutorial.EnergyQuestTutorialStep = EnergyQuestTutorialStep.None;
			MyPlayer.instance.tutorial.RopeQuestTutorialStep = RopeQuestTutorialStep.None;
			MyPlayer.instance.tutorial.BonfireQuestTutorialStep = BonfireQuestTutorialStep.None;
			MyPlayer.instance.tutorial.HuntQuestTutorialStep = HuntQuestTutorialStep.None;
			MyPlayer.instance.tutorial.DinoQuestTutorialStep = DinoQuestTutorialStep.None;
			UserControlPerson.instance.ResetSteps();
			SceneOption.instance.panelOption.SetEnable(true);
		}

		/// <summary>
		/// Moves the main tutorial to a step and sets up its UI. Example: with CutTree stored,
		/// SetStep(FindTree) returns at once unless CanBreakStep is true, which CheckToTarget sets
		/// so it can step back.
		/// </summary>
		public void SetStep(TutorialSteps step)
		{
			if (MyPlayer.instance.tutorial.TutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.TutorialStep = step;
			// The flags are set by OpenInventory/CloseInventory and cleared by ResetStepValues, so
			// this branch is taken only when SetStep runs again during an inventory step without a
			// reset first.
			if (MyPlayer.instance.tutorial.CloseInventory || MyPlayer.instance.tutorial.OpenInventory)
			{
				///Не обновляем текст. Либо текст не надо, либо уже установлен
			}
			else
			{
				// Text keys are one-based, so a step whose enum value is n reads the key
				// "#TutorStep" followed by n + 1.
				Description.text = Localization.GetText("#TutorStep" + (int)(MyPlayer.instance.tutorial.TutorialStep + 1));
			}
			// Analytics receives only step values 0 through 18; steps outside that range are not
			// reported.
			if ((int)step >= 0 && (int)step <= 18)
			{
				Analytics.StartTutorialStep((int)step);
			}
			// Ends the previous step's tracking or distance-check loops before this step starts
			// its own.
			StopAllCoroutines();
			// Per-step flags start cleared; the cases below set them again only where a step needs
			// them.
			MyPlayer.instance.tutorial.SelectItemId = 0;
			MyPlayer.instance.tutorial.CanSkip = false;
			MyPlayer.instance.tutorial.CanBreakStep = false;
			switch (MyPlayer.instance.tutorial.TutorialStep)
			{
			// Back and hand coordinates are given for the design layout and rescaled by aspect
			// inside UpdateBack and UpdateHand.
			case TutorialSteps.CameraMovement:
				UpdateTextPosition(Vector2.zero);
				UpdateBack(new Vector2(200f, -135f), new Vector2(1500f, 1500f));
				UpdateHand(new Vector3(0f, 0f, -90f), new Vector2(200f, -135f), new Vector2(70f, 0f));
				break;
			case TutorialSteps.PlayerMovement:
				UpdateBack(new Vector2(-350f, -135f), new Vector2(1500f, 1500f));
				UpdateHand(Vector3.zero, new Vector2(-260f, -170f), new Vector2(0f, 30f));
				SceneController.instance.tutorialObject.panelJoystick.SetActive(true);
				break;
			// No mask or hand here: the target marker shakes and SetToTarget keeps pointing it at
			// the nearest object of type 10004, moving on when EventTargetFind arrives.
			case TutorialSteps.FindTree:
				UpdateTextPosition(Vector2.zero);
				Back.gameObject.SetActive(false);
				Hand.gameObject.SetActive(false);
				ShakeEffect(SceneController.instance.targetUI.marker);
				StartCoroutine(SetToTarget(10004, TargetUI.TargetAnimationType.Axe));
				break;
			// Shows the goal slider at zero, reveals and pulses the action button, and waits for
			// one EventTutorialNextStep. CheckToTarget steps back to FindTree if the player walks
			// away from the target.
			case TutorialSteps.CutTree:
				UpdateTextPosition(Vector2.zero);
				Back.gameObject.SetActive(false);
				Hand.gameObject.SetActive(false);
				GoalSlider.gameObject.SetActive(true);
				GoalSlider.value = 0f;
				GoalText.text = 0 + " / " + Goal;
				SceneController.instance.tutorialObject.BtnAction.SetActive(true);
				HighlightEffect(SceneController.instance.tutorialObject.BtnAction.transform.GetChild(0).transform, 1.2f, 0.5f, 0.2f);
				Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
				MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Fiber", 3);
				StartCoroutine(CheckToTarget());
				break;
			case TutorialSteps.OpenInventory1:
				OpenInventory();
				break;
			// Enables only option tab 3 and shakes its toggle so it is the one thing to press.
			case TutorialSteps.OpenCraft:
				SceneOption.instance.panelOption.SetEnable(3);
				ShakeEffect(SceneOption.instance.panelOption.GetToggleTransform(3));
				UpdateTextPosition(new Vector2(0f, -250f));
				Hand.gameObject.SetActive(false);
				UpdateBack(new Vector2(-120f, 190f), new Vector2(1500f, 1500f));
				break;
			case TutorialSteps.SwitchToWeaponCategiry:
				ShakeEffect(SceneOption.instance.panelCraft.GetWeaponToggleImage());
				UpdateBack(new Vector2(-263f, 108f), new Vector2(1500f, 1500f));
				break;
			// Swaps the big text box for the small message panel and blocks every control in the
			// craft panel.
			case TutorialSteps.ResourcesForAxe:
				UpdateBack(new Vector2(200f, 0f), new Vector2(2200f, 2000f));
				TextBack.gameObject.SetActive(false);
				SmallMessagePanel.ShowMessage(Localization.GetText("#TutorStep" + (int)(MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
				_currentPanel = SceneOption.instance.panelCraft.transform;
				_disabledPanels.Add(_currentPanel);
				SetPanelEnable(false);
				break;
			// SetPanelEnable(false) switches off every button in the craft panel, so the craft
			// button has to be re-enabled after it; the other order would leave nothing to press.
			case TutorialSteps.CraftAxe:
				UpdateBack(new Vector2(263f, -208f), new Vector2(1500f, 1500f));
				UpdateTextPosition(Vector2.zero);
				_currentPanel = SceneOption.instance.panelCraft.transform;
				_disabledPanels.Add(_currentPanel);
				SetPanelEnable(false);
				SceneOption.instance.panelCraft.CraftButton.enabled = true;
				StartCoroutine(SceneOption.instance.panelCraft.craftIngredients.CraftAnimation(1, true));
				// Highlights the craft button while the ingredient animation runs, and the
				// listener advances once the crafted item event comes.
				HighlightEffect(SceneOption.instance.panelCraft.craftIngredients.btnCraft.transform, 1.1f, 0.5f, 0.2f);
				Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
				MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Primal_Axe", 1);
				break;
			case TutorialSteps.CraftInfo:
				Hand.gameObject.SetActive(false);
				UpdateBack(new Vector2(0f, 0f), new Vector2(1500f, 1500f));
				TextBack.gameObject.SetActive(false);
				MessagePanel.ShowMessage(Localization.GetText("#TutorStep" + (int)(MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
				break;
			case TutorialSteps.GoToInventory:
				UpdateTextPosition(new Vector2(0f, -250f));
				UpdateBack(new Vector2(-190f, 220f), new Vector2(1500f, 1500f));
				SceneOption.instance.panelOption.SetEnable(1);
				ShakeEffect(SceneOption.instance.panelOption.GetToggleTransform(1));
				break;
			// Marks item 1100 as the tutorial selection and glows both the selected item and the
			// fast slot. After the whole inventory panel is blocked, only the item's toggle and
			// the fast slot button are re-enabled, so the player can do nothing but move the item.
			case TutorialSteps.AxeToFastSlot:
				UpdateTextPosition(new Vector2(100f, -250f));
				UpdateBack(new Vector2(-250f, 0f), new Vector2(1500f, 3000f));
				MyPlayer.instance.tutorial.SelectItemId = 1100;
				GlowEffect(SceneOption.instance.panelInventory.GetSelectedTutorialImage(), GlowTarget.AxeSlot);
				_currentPanel = SceneOption.instance.panelInventory.transform;
				_disabledPanels.Add(_currentPanel);
				SetPanelEnable(false);
				SceneOption.instance.panelInventory.GetSelectedTutorialImage().parent.GetComponent<Toggle>().enabled = true;
				SceneOption.instance.panelInventory.GetFastSlotImage().GetComponent<Button>().enabled = true;
				GlowEffect(SceneOption.instance.panelInventory.GetFastSlotImage(), GlowTarget.InventorySlot);
				Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
				break;
			case TutorialSteps.ResourcesInfo:
				Hand.gameObject.SetActive(false);
				UpdateBack(new Vector2(0f, 0f), new Vector2(1500f, 1500f));
				TextBack.gameObject.SetActive(false);
				MessagePanel.ShowMessage(Localization.GetText("#TutorStep" + (int)(MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
				break;
			case TutorialSteps.CloseInventory1:
				CloseInventory();
				break;
			// Sets only the selected item and the mask; no listener or coroutine is started for
			// this step.
			case TutorialSteps.UseAxeFromFastSlot:
				MyPlayer.instance.tutorial.SelectItemId = 1100;
				UpdateBack(new Vector2(0f, -220f), new Vector2(2800f, 1500f));
				break;
			// Leaves only the build button visible and points the hand at it with the alternate
			// sprite.
			case TutorialSteps.BuilderMode:
				SceneController.instance.tutorialObject.PanelSliders.SetActive(false);
				SceneController.instance.tutorialObject.BtnAction.SetActive(false);
				SceneController.instance.tutorialObject.panelJoystick.SetActive(false);
				SceneController.instance.tutorialObject.bntbuild.SetActive(true);
				SceneController.instance.tutorialObject.btnInventory.SetActive(false);
				Back.gameObject.SetActive(false);
				UpdateTextPosition(new Vector2(0f, -250f));
				UpdateHand(new Vector3(0f, 0f, -90f), new Vector2(-315f, 50f), new Vector2(0f, -15f), true, true);
				Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
				break;
			// The only step that sets CanSkip, so Update advances on the next click anywhere.
			case TutorialSteps.HouseFilter:
				MyPlayer.instance.tutorial.CanSkip = true;
				Hand.gameObject.SetActive(false);
				UpdateBack(new Vector2(-50f, -180f), new Vector2(2000f, 1500f));
				UpdateTextPosition(Vector2.zero);
				break;
			// The hand is hidden and then UpdateHand activates it again at the build button
			// position.
			case TutorialSteps.ExitBuilderMode:
				Hand.gameObject.SetActive(false);
				Back.gameObject.SetActive(false);
				UpdateTextPosition(new Vector2(0f, -250f));
				UpdateHand(new Vector3(0f, 0f, -90f), new Vector2(-315f, 50f), new Vector2(0f, -15f), true, true);
				Events.instance.AddListener<EventTutorialNextStep>(ListenerTutorialNextStep);
				break;
			case TutorialSteps.GoodLuck:
				Hand.gameObject.SetActive(false);
				UpdateBack(new Vector2(0f, 0f), new Vector2(1500f, 1500f));
				TextBack.gameObject.SetActive(false);
				MessagePanel.ShowMessage(Localization.GetText("#TutorStep" + (int)(MyPlayer.instance.tutorial.TutorialStep + 1)), TutorialStage.Main);
				break;
			// End and any value not handled above both restore the full HUD.
			case TutorialSteps.End:
				ShowAllObject();
				break;
			default:
				ShowAllObject();
				break;
			}
		}

		/// <summary>
		/// Configures the shared GlowEffectGameObject template for the target kind, clones it
		/// behind the target and starts a looping pulse. The template stays inactive, so only
		/// clones are visible, and each call adds another clone and sequence until
		/// RemoveGlowEffect.
		/// </summary>
		public void GlowEffect(Transform animateTransform, GlowTarget target = GlowTarget.TabOptionSlot)
		{
			_highlightedImages.Add(animateTransform);
			animateTransform.localScale = Vector3.one;
			RectTransform glowRect = GlowEffectGameObject.GetComponent<RectTransform>();
			glowRect.anchorMax = Vector2.one;
			Image glowImage = GlowEffectGameObject.GetComponent<Image>();
			// Parenting to the target first makes the anchors below relative to the target's rect;
			// with anchorMin zero, an anchorMax of 1.2 spans 120% of the target before it is
			// re-centred on the target's position.
			GlowEffectGameObject.transform.SetParent(animateTransform);
			GlowEffectGameObject.SetActive(value: false);
			glowRect.anchorMin = Vector2.zero;
			glowRect.sizeDelta = Vector2.zero;
			glowImage.preserveAspect = true;
			switch (target)
			{
			case GlowTarget.TabOptionSlot:
				glowRect.anchorMax = Vector2.one * 1f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.sprite = SmallGlowSprite;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowTabColor;
				break;
			case GlowTarget.InventoryButton:
				glowRect.anchorMax = Vector2.one * 1.2f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.sprite = InventoryButtonSprite;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowTabColor;
				break;
			case GlowTarget.CraftButton:
				glowRect.anchorMax = Vector2.one * 1f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.sprite = CraftButtonSprite;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowTabColor;
				break;
			case GlowTarget.PetButton:
				glowRect.anchorMax = Vector2.one * 1.2f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.sprite = DinoButtonSprite;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowTabColor;
				break;
			case GlowTarget.Instruments:
				glowRect.anchorMax = Vector2.one * 1.4f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.sprite = InstrumentsButtonSprite;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowTabColor;
				break;
			case GlowTarget.InventorySlot:
				glowRect.anchorMax = Vector2.one * 1.2f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowFastSlotMaterial;
				glowImage.sprite = SlotGlowSprite;
				glowImage.material = GlowFastSlotMaterial;
				// Here the color goes through the image, but glowImage.material and
				// _glowEffectMaterial are the same fast-slot material, so the effect matches the
				// other cases.
				glowImage.material.color = GlowFastSlotColor;
				break;
			case GlowTarget.AxeSlot:
				glowRect.anchorMax = Vector2.one * 1.1f;
				glowRect.sizeDelta = new Vector2(0f, -1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowAxeSlotColor;
				glowImage.sprite = AxeGlowSprite;
				break;
			case GlowTarget.Apple:
				glowRect.anchorMax = Vector2.one * 1.3f;
				glowRect.sizeDelta = new Vector2(0f, -1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowAxeSlotColor;
				glowImage.sprite = AppleGlowSprite;
				break;
			case GlowTarget.Rope:
				glowRect.anchorMax = Vector2.one * 1.3f;
				glowRect.sizeDelta = new Vector2(0f, -1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowAxeSlotColor;
				glowImage.sprite = RopeGlowSprite;
				break;
			case GlowTarget.InventoryMenu:
				glowRect.anchorMax = Vector2.one * 1.2f;
				glowRect.sizeDelta = new Vector2(1f, 1f);
				_glowEffectMaterial = GlowMaterial;
				glowImage.material = GlowMaterial;
				_glowEffectMaterial.color = GlowTabColor;
				glowImage.sprite = MenuSlotGlowSprite;
				break;
			}
			// SetParent keeps world position by default, so the template stays on the target when
			// it moves to the target's parent as the first sibling, drawing behind the target.
			glowRect.position = animateTransform.position;
			GlowEffectGameObject.transform.SetParent(animateTransform.parent);
			GlowEffectGameObject.transform.SetAsFirstSibling();
			// Instantiating under the same parent keeps the template's local layout, so the clone
			// lands on the target too.
			GameObject glowObject = UnityEngine.Object.Instantiate(GlowEffectGameObject, animateTransform.parent);
			glowObject.transform.SetAsFirstSibling();
			glowObject.SetActive(value: true);
			_glowObjects.Add(glowObject);
			glowObject.transform.localScale = Vector3.one;
			// Sets alpha back to 1 and kills earlier tweens on the shared material so the fade
			// starts from full brightness.
			_glowEffectMaterial.color = new Color(_glowEffectMaterial.color.r, _glowEffectMaterial.color.g, _glowEffectMaterial.color.b, 1f);
			_glowEffectMaterial.DOKill();
			// Sets DOTween's global time scale, which every tween in the game uses, not only
			// these.
			DG.Tweening.DOTween.timeScale = 1f;
			// Built as one sequence: target and clone each scale 1 to 1.1 and back (0.5 s each way
			// after a 0.5 s delay) while the material fades to half alpha and back (0.25 s each
			// way). All of it uses unscaled time so it keeps running when the game is paused.
			Sequence glowSequence = DG.Tweening.DOTween.Sequence();
			glowSequence.Append(animateTransform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(true)
				.SetDelay(0.5f));
			glowSequence.Insert(0f, _glowEffectMaterial.DOFade(0.5f, 0.25f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(true)
				.SetDelay(0f));
			glowSequence.Insert(0f, glowObject.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetDelay(0.5f)
				.SetUpdate(true)).OnComplete(delegate
			{
				// Restarting on complete makes the pulse loop until RemoveGlowEffect kills the
				// sequence.
				glowSequence.Restart();
			});
			_glowSequences.Add(glowSequence);
		}

		/// <summary>
		/// Pulses a transform once up and back down, then restarts the tweens on that transform
		/// when the cycle ends. Example: CutTree's call (1.2, 0.5, 0.2) waits 0.5 s, grows to 1.2
		/// in 0.2 s and shrinks back in 0.2 s.
		/// </summary>
		private void HighlightEffect(Transform animateTransform, float scale = 1.1f, float delay = 1f, float duration = 0.5f)
		{
			_highlightedImages.Add(animateTransform);
			animateTransform.DOScale(Vector3.one * scale, duration).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(true)
				.SetDelay(delay)
				.SetRecyclable(true)
				.Play()
				.OnComplete(delegate
				{
					animateTransform.DORestart();
				});
		}

		/// <summary>
		/// Replaces the image's material with the shared GradientMaterial and sweeps its "_MoveVal"
		/// shader float from 0.14 to 1.14 over 1 s after a 0.5 s delay, resetting and replaying at
		/// the end. Since the material is shared, every image using it shows the same sweep.
		/// </summary>
		public void GradientEffect(Transform imageTransform, float delay, float duration, bool closeButton = false)
		{
			Image img = imageTransform.GetComponent<Image>();
			_GradientImages.Add(img);
			img.material = GradientMaterial;
			img.material.SetFloat("_MoveVal", 0.14f);
			img.material.DOFloat(1.14f, "_MoveVal", 1f).SetDelay(0.5f).SetUpdate(true)
				.SetEase(Ease.Linear)
				.Play()
				.OnComplete(delegate
				{
					img.material.SetFloat("_MoveVal", 0.14f);
					img.material.DORestart();
				});
		}

		/// <summary>
		/// Loops a call-to-action shake: grow to 1.2 in 0.25 s, a 15 degree punch rotation on Z
		/// over 0.7 s (vibrato 6, elasticity 5), then shrink back to 1 in 0.25 s. OnComplete
		/// restarts the sequence until RemoveHighlightEffect kills it.
		/// </summary>
		public void ShakeEffect(Transform animateTransform, bool delay = false, bool animateScale = true)
		{
			_highlightedImages.Add(animateTransform);
			Sequence sequence = DOTween.Sequence();
			sequence = sequence.Append(animateTransform.DOScale(Vector3.one * 1.2f, 0.25f).SetDelay(0.5f).SetEase(Ease.Linear)
				.SetUpdate(true));
			sequence.Append(animateTransform.DOPunchRotation(new Vector3(0f, 0f, 15f), 0.7f, 6, 5f).SetDelay(0.1f).SetEase(Ease.Linear)
				.SetUpdate(true));
			sequence.Append(animateTransform.DOScale(Vector3.one * 1f, 0.25f).SetDelay(0f).SetEase(Ease.Linear)
				.SetUpdate(true)).OnComplete(delegate
			{
				sequence.Restart();
			});
			_shakeSequence.Add(sequence);
		}

		/// <summary>
		/// Stops every pulse and shake and puts the transforms back to scale 1 with no rotation, so
		/// the next step starts from the normal layout.
		/// </summary>
		public void RemoveHighlightEffect()
		{
			foreach (Transform highlightedImage in _highlightedImages)
			{
				highlightedImage.DOKill();
				highlightedImage.localScale = Vector3.one;
				highlightedImage.rotation = Quaternion.identity;
			}
			_highlightedImages = new List<Transform>();
			foreach (Sequence item in _shakeSequence)
			{
				item.Kill();
			}
			foreach (Image GradientImage in _GradientImages)
			{
				GradientImage.material.DOKill();
				GradientImage.material = null;
			}
		}

		/// <summary>
		/// Destroys the glow clones and kills their sequences; the template stays inactive where
		/// GlowEffect left it.
		/// </summary>
		public void RemoveGlowEffect()
		{
			foreach (GameObject glowObject in _glowObjects)
			{
				UnityEngine.Object.Destroy(glowObject);
			}
			_glowObjects = new List<GameObject>();
			foreach (Sequence item in _glowSequences)
			{
				item.Kill();
			}
			_glowSequences = new List<Sequence>();
		}

		/// <summary>
		/// Turns input components on or off under _currentPanel, including the panel itself. The
		/// GameObjects stay visible, so the panel still shows while it ignores taps. A null panel
		/// does nothing, and children inactive at call time are not found, so they keep their
		/// state.
		/// </summary>
		private void SetPanelEnable(bool enable)
		{
			if (!(_currentPanel == null))
			{
				Button[] buttons = _currentPanel.GetComponentsInChildren<Button>();
				foreach (Button button in buttons)
				{
					button.enabled = enable;
				}
				Toggle[] toggles = _currentPanel.GetComponentsInChildren<Toggle>();
				foreach (Toggle toggle in toggles)
				{
					toggle.enabled = enable;
				}
				ObservablePointerClickTrigger[] clickTriggers = _currentPanel.GetComponentsInChildren<ObservablePointerClickTrigger>();
				foreach (ObservablePointerClickTrigger clickTrigger in clickTriggers)
				{
					clickTrigger.enabled = enable;
				}
			}
		}

		/// <summary>
		/// Shows the hand and passes it a position whose Y is scaled by 1.7 / aspect. Example: on a
		/// 1920x1080 overlay (aspect about 1.778) a Y of -135 becomes about -129.1, and on
		/// 2400x1080 (aspect about 2.22) it becomes about -103.3.
		/// </summary>
		private void UpdateHand(Vector3 rotation, Vector2 position, Vector2 offset, bool startTween = true, bool changeSprite = false)
		{
			float aspect = _panelSize.x / _panelSize.y;
			Vector2 scaledPosition = new Vector2(position.x, position.y * 1.7f / aspect);
			Hand.gameObject.SetActive(true);
			Hand.SetRotation(rotation);
			Hand.SetTweener(scaledPosition, offset, startTween, changeSprite, 0f);
		}

		/// <summary>
		/// Rescales the mask's Y position and height by 1.7 / aspect, so 1500x1500 on a 1920x1080
		/// overlay becomes 1500x1434.4. An active mask tweens to the new frame over 0.4 s; a hidden
		/// one is shown in place and fades in from transparent.
		/// </summary>
		private void UpdateBack(Vector2 position, Vector2 sizeDelta)
		{
			float aspect = _panelSize.x / _panelSize.y;
			Vector2 scaledSize = new Vector2(sizeDelta.x, sizeDelta.y * 1.7f / aspect);
			Vector2 scaledPosition = new Vector2(position.x, position.y * 1.7f / aspect);
			// activeInHierarchy decides between sliding the visible mask and snapping a hidden one
			// into place, so the mask never slides in from its old spot.
			if (Back.gameObject.activeInHierarchy)
			{
				Back.DOAnchorPos(scaledPosition, 0.4f).SetEase(Ease.OutExpo).SetUpdate(true)
					.Play();
				Back.DOSizeDelta(scaledSize, 0.4f).SetEase(Ease.OutExpo).SetUpdate(true)
					.Play();
			}
			else
			{
				Back.gameObject.SetActive(true);
				Back.GetComponent<Image>().DOFade(0f, 0.4f).From()
					.SetUpdate(true)
					.Play();
				Back.anchoredPosition = scaledPosition;
				Back.sizeDelta = scaledSize;
			}
		}

		/// <summary>
		/// Always shows the main text box and slides it to a position given without aspect scaling;
		/// the extra button shows only when enableButton is true.
		/// </summary>
		private void UpdateTextPosition(Vector2 position, bool enableButton = false)
		{
			TextBack.gameObject.SetActive(value: true);
			TextBackButton.gameObject.SetActive(enableButton);
			_textRect.DOAnchorPos(position, 0.4f).SetEase(Ease.InOutExpo).SetUpdate(true)
				.Play();
		}

		private void UpdateTextNextPosition(Vector2 position, Survival.Interface.Game.Tutorial.TutorialStage stage)
		{
			TextBackNext.Show(position, stage);
		}

		/// <summary>
		/// Restores the normal game UI and marks the tutorial as finished, so the next OnEnable
		/// jumps straight to End. The build button follows whether the current scene allows
		/// building, and the offer panel opens only when network time is available.
		/// </summary>
		public void ShowAllObject()
		{
			SceneOption.instance.panelOption.SetEnable(true);
			MyPlayer.instance.tutorial.tutorialQuest = true;
			SceneController.instance.tutorialObject.PanelSliders.SetActive(true);
			SceneController.instance.tutorialObject.BtnAction.SetActive(true);
			if(SceneIsland.instance.CurrentScene.canBuild)
			{
				SceneController.instance.tutorialObject.bntbuild.SetActive(true);
			}
			else
			{
				SceneController.instance.tutorialObject.bntbuild.SetActive(false);
			}
			SceneController.instance.tutorialObject.btnInventory.SetActive(true);
			SceneController.instance.tutorialObject.panelJoystick.SetActive(true);
			Back.gameObject.SetActive(false);
			Hand.gameObject.SetActive(false);
			TextBack.SetActive(false);
			TextBackNext.Hide();
			// The daily reward window opens here only once the apple quest line has reached End.
			if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.End)
			{
				SceneOther.instance.dailyRewardManager.Show();
			}
			// A player still riding a pet has the saddle button action run while the HUD is
			// restored.
			if (MyPlayer.instance.pet.isRiding)
			{
				SceneController.instance.panelInteractionTame.BtnSaddleClick();
			}
			ItemCollection items = ParseObjects.instance.items;
			if (MyNetworkTime.Instance.isNetworkTime)
			{
				CanvasSwitcher.SwitchOnCanvas(SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(), delegate
				{
					SceneOffer.Instance.PanelOffer.Show(string.Empty);
				});
			}
			RewardedVideoChecker.Instance.StartChestTimer();
			SceneController.instance.UnderwaterPanel.Hide();
		}

		public void SkipTutorial()
		{
			SetStep(TutorialSteps.End);
		}

		/// <summary>
		/// Undoes the current step's effects and panel locks, then asks for the next enum value;
		/// since that value is always above the stored step, the SetStep guard lets it through.
		/// </summary>
		public void NextStep()
		{
			ResetStepValues();
			TutorialSteps step = (TutorialSteps)((int)MyPlayer.instance.tutorial.TutorialStep + 1);
			SetStep(step);
		}

		/// <summary>
		/// Cleanup shared by every NextStep* method and CheckToTarget: clears the inventory text
		/// flags, hides the slider, gradient object and target marker, removes highlight and glow
		/// effects, re-enables every locked panel and stops the craft animation.
		/// </summary>
		public void ResetStepValues()
		{
			MyPlayer.instance.tutorial.OpenInventory = false;
			MyPlayer.instance.tutorial.CloseInventory = false;
			GoalSlider.gameObject.SetActive(false);
			GradientEffectGameObject.gameObject.SetActive(false);
			SceneController.instance.targetUI.Disable();
			RemoveHighlightEffect();
			RemoveGlowEffect();
			// Re-enables panels by pointing _currentPanel at each in turn, which leaves
			// _currentPanel on the last one; SetBonfireStep's BuildMode relies on that value.
			foreach (Transform disabledPanel in _disabledPanels)
			{
				_currentPanel = disabledPanel;
				SetPanelEnable(true);
			}
			_disabledPanels = new List<Transform>();
			SceneOption.instance.panelCraft.craftIngredients.StopCraftAnimation();
		}

		/// <summary>
		/// Sets OpenInventory so SetStep leaves this text alone, frames the inventory button,
		/// reveals it and adds a glow.
		/// </summary>
		private void OpenInventory()
		{
			MyPlayer.instance.tutorial.OpenInventory = true;
			Description.text = Localization.GetText("#TutorStepOpenInventory");
			UpdateBack(new Vector2(-180f, -245f), new Vector2(1500f, 1500f));
			UpdateTextPosition(Vector2.zero);
			Hand.gameObject.SetActive(false);
			SceneController.instance.tutorialObject.btnInventory.SetActive(true);
			GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
		}

		/// <summary>
		/// Sets CloseInventory for the same reason, hides the inventory button and runs the
		/// gradient sweep on the option panel's close button.
		/// </summary>
		private void CloseInventory()
		{
			MyPlayer.instance.tutorial.CloseInventory = true;
			UpdateTextPosition(Vector2.zero);
			Description.text = Localization.GetText("#TutorStepCloseInventory");
			SceneController.instance.tutorialObject.btnInventory.SetActive(false);
			UpdateBack(new Vector2(270f, 220f), new Vector2(1500f, 1500f));
			GradientEffect(SceneOption.instance.panelOption.CloseButton.transform, 0.2f, 0.9f, true);
		}

		/// <summary>
		/// Registers for EventTargetFind, then once a second points the target marker 2 units above
		/// the nearest object of the given type. It runs until a later StopAllCoroutines ends it.
		/// </summary>
		private IEnumerator SetToTarget(int typeId, TargetUI.TargetAnimationType animationType)
		{
			_searchTypeId = typeId;
			targetPosition = Vector3.zero;
			Events.instance.AddListener<EventTargetFind>(ListenerTargetFind);
			while (true)
			{
				List<Vector3> list = SceneIsland.instance.spawnResourceController.GetObject(typeId);
				targetPosition = MyUtils.GetNear(SceneIsland.instance.player.position, list);
				// Vector3.zero means no object was found, so the marker is left as it is for that
				// pass.
				if (!(targetPosition == Vector3.zero))
				{
					targetPosition = new Vector3(targetPosition.x, targetPosition.y + 2f, targetPosition.z);
					SceneController.instance.targetUI.SetTargetPosition(targetPosition, animationType);
				}
				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Same search as SetToTarget but for animals: it checks every frame, raises the marker 10
		/// units, uses the spear animation and registers no listener.
		/// </summary>
		private IEnumerator SetToTargetAnimal(int typeId)
		{
			_searchTypeId = typeId;
			targetPosition = Vector3.zero;
			while (true)
			{
				List<Vector3> list = SceneIsland.instance.spawnAnimalController.GetObject(typeId);
				targetPosition = MyUtils.GetNear(SceneIsland.instance.player.position, list);
				if (!(targetPosition == Vector3.zero))
				{
					targetPosition = new Vector3(targetPosition.x, targetPosition.y + 10f, targetPosition.z);
					SceneController.instance.targetUI.SetTargetPosition(targetPosition, TargetUI.TargetAnimationType.Spear);
				}
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Sets CanBreakStep so SetStep can go back a step, then checks once a second whether the
		/// player has moved further than TargetUI.MIN_DIST from targetPosition.
		/// </summary>
		private IEnumerator CheckToTarget()
		{
			MyPlayer.instance.tutorial.CanBreakStep = true;
			while (true)
			{
				float distToPlayer = Vector3.Distance(SceneIsland.instance.player.position, targetPosition);
				if (distToPlayer > TargetUI.MIN_DIST)
				{
					// Going back one step from CutTree lands on FindTree, which restarts the
					// search and marker; the loop then breaks.
					ResetStepValues();
					SetStep((TutorialSteps)((int)MyPlayer.instance.tutorial.TutorialStep - 1));
					break;
				}
				yield return new WaitForSeconds(1f);
			}
			yield return null;
		}

		/// <summary>
		/// While the apple quest is in its Progress step the event is ignored and the listener
		/// stays registered; the apple PressArrow step removes it. Otherwise it removes itself and
		/// advances the main tutorial.
		/// </summary>
		public void ListenerTargetFind(EventTargetFind arg)
		{
			if (MyPlayer.instance.tutorial.AppleQuestTutorialStep != AppleQuestTutorialStep.Progress)
			{
				Events.instance.RemoveListener<EventTargetFind>(ListenerTargetFind);
				NextStep();
			}
		}

		/// <summary>
		/// One-shot: removes itself before advancing, so each step that registers it moves forward
		/// only once per registration.
		/// </summary>
		private void ListenerTutorialNextStep(EventTutorialNextStep arg)
		{
			Events.instance.RemoveListener<EventTutorialNextStep>(ListenerTutorialNextStep);
			NextStep();
		}

		/// <summary>
		/// currentValue is the count still missing. Example: 2 gives "1 / 3" and slides to about
		/// 0.333; 0 gives "3 / 3" and 1.0. NextStep runs only when the 0.5 s slide finishes with
		/// currentValue at or below zero.
		/// </summary>
		public void UpdateGoalSlider(int currentValue)
		{
			GoalText.text = Goal - currentValue + " / " + Goal;
			GoalSlider.DOValue((Goal - currentValue) / (float)Goal, 0.5f).SetUpdate(isIndependentUpdate: true).SetEase(Ease.OutExpo)
				.Play()
				.OnComplete(delegate
				{
					if (currentValue <= 0)
					{
						NextStep();
					}
				});
		}

		/// <summary>
		/// Apple quest version of SetStep: same guard and StopAllCoroutines, but it fills both text
		/// fields and does not clear CanSkip or CanBreakStep.
		/// </summary>
		public void SetQuestStep(AppleQuestTutorialStep step)
		{
			if (MyPlayer.instance.tutorial.AppleQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.AppleQuestTutorialStep = step;
			DescriptionNext.text = Localization.GetText("#AppleTutorStep" + (int)(MyPlayer.instance.tutorial.AppleQuestTutorialStep + 1));
			Description.text = Localization.GetText("#AppleTutorStep" + (int)(MyPlayer.instance.tutorial.AppleQuestTutorialStep + 1));
			StopAllCoroutines();
			switch (MyPlayer.instance.tutorial.AppleQuestTutorialStep)
			{
			case AppleQuestTutorialStep.PressQuestMenu:
				break;
			case AppleQuestTutorialStep.SelectQuestInfo:
				UpdateBack(new Vector2(-50f, 110f), new Vector2(3000f, 800f));
				UpdateTextPosition(Vector2.up * -220f);
				break;
			case AppleQuestTutorialStep.QuestConditionInfo:
				TextBack.gameObject.SetActive(false);
				Back.gameObject.SetActive(false);
				// Hides the mask, then brings it back at the new frame after 1 s of unscaled time.
				// This is an Rx timer, so a later StopAllCoroutines does not cancel it.
				Observable.Timer(TimeSpan.FromSeconds(1.0), Scheduler.MainThreadIgnoreTimeScale).Subscribe(delegate
				{
					UpdateBack(new Vector2(20f, 30f), new Vector2(3000f, 800f));
				});
				UpdateTextNextPosition(Vector2.up * -290f, TutorialStage.Apple);
				break;
			case AppleQuestTutorialStep.QuestRewardInfo:
				UpdateBack(new Vector2(20f, -150f), new Vector2(3000f, 800f));
				UpdateTextNextPosition(Vector2.zero, TutorialStage.Apple);
				break;
			case AppleQuestTutorialStep.CloseQuest:
				UpdateBack(new Vector2(270f, 220f), new Vector2(1500f, 1500f));
				TextBackNext.Hide();
				UpdateTextPosition(Vector2.up * -220f);
				break;
			case AppleQuestTutorialStep.Progress:
				Back.gameObject.SetActive(false);
				TextBack.gameObject.SetActive(false);
				ShakeEffect(SceneController.instance.targetUI.marker);
				// Tracks the nearest object of type 10008 with the leaf marker; the registered
				// EventTargetFind listener ignores events while this step is active.
				StartCoroutine(SetToTarget(10008, TargetUI.TargetAnimationType.Leaf));
				break;
			case AppleQuestTutorialStep.PressArrow:
				// Drops the target listener left by the Progress step so a late event cannot
				// advance the main tutorial.
				Events.instance.RemoveListener<EventTargetFind>(ListenerTargetFind);
				UpdateBack(new Vector2(-320f, -30f), new Vector2(1800f, 1500f));
				UpdateTextPosition(Vector2.up);
				ShakeEffect(SceneQuest.Instance.MenuQuest.OpenScrollTransform);
				DisablePanel(SceneController.instance.panelController.transform);
				break;
			case AppleQuestTutorialStep.PressQuestIcon:
				UpdateBack(new Vector2(-370f, -70f), new Vector2(1900f, 1500f));
				UpdateTextPosition(Vector2.up);
				DisablePanel(SceneController.instance.panelController.transform);
				break;
			case AppleQuestTutorialStep.ClaimReward:
				UpdateTextPosition(Vector2.up * 0f);
				Back.gameObject.SetActive(false);
				Observable.Timer(TimeSpan.FromSeconds(1.0), Scheduler.MainThreadIgnoreTimeScale).Subscribe(delegate
				{
					UpdateBack(new Vector2(50f, -170f), new Vector2(3000f, 800f));
				});
				break;
			case AppleQuestTutorialStep.FinalStep:
				TextBack.gameObject.SetActive(false);
				Back.gameObject.SetActive(false);
				UpdateTextNextPosition(Vector2.up * 0f, TutorialStage.Apple);
				break;
			case AppleQuestTutorialStep.End:
				TextBackNext.Hide();
				break;
			}
		}

		public void NextStepQuest()
		{
			ResetStepValues();
			AppleQuestTutorialStep step = (AppleQuestTutorialStep)((int)MyPlayer.instance.tutorial.AppleQuestTutorialStep + 1);
			SetQuestStep(step);
		}

		/// <summary>
		/// Energy quest version of SetStep, with the same guard and text lookup using the
		/// "#EnergyTutorStep" keys.
		/// </summary>
		public void SetEnergyStep(EnergyQuestTutorialStep step)
		{
			if (MyPlayer.instance.tutorial.EnergyQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.EnergyQuestTutorialStep = step;
			DescriptionNext.text = Localization.GetText("#EnergyTutorStep" + (int)(MyPlayer.instance.tutorial.EnergyQuestTutorialStep + 1));
			Description.text = Localization.GetText("#EnergyTutorStep" + (int)(MyPlayer.instance.tutorial.EnergyQuestTutorialStep + 1));
			StopAllCoroutines();
			switch (MyPlayer.instance.tutorial.EnergyQuestTutorialStep)
			{
			case EnergyQuestTutorialStep.LowEnergy:
				UpdateBack(new Vector2(-270f, 250f), new Vector2(2000f, 2000f));
				UpdateTextNextPosition(Vector2.up * -290f, TutorialStage.Energy);
				break;
			case EnergyQuestTutorialStep.OpenQuest:
				DisablePanel(SceneController.instance.transform);
				Back.gameObject.SetActive(false);
				TextBackNext.Hide();
				break;
			case EnergyQuestTutorialStep.AcceptQuest:
				Back.gameObject.SetActive(false);
				// Both the mask and the next-step text wait 1 s of unscaled time, so they appear
				// together after the quest window opens.
				Observable.Timer(TimeSpan.FromSeconds(1.0), Scheduler.MainThreadIgnoreTimeScale).Subscribe(delegate
				{
					UpdateBack(new Vector2(20f, 30f), new Vector2(3000f, 800f));
				});
				Observable.Timer(TimeSpan.FromSeconds(1.0), Scheduler.MainThreadIgnoreTimeScale).Subscribe(delegate
				{
					UpdateTextNextPosition(Vector2.up * -290f, TutorialStage.Energy);
				});
				break;
			case EnergyQuestTutorialStep.Progress:
				Back.gameObject.SetActive(false);
				TextBackNext.Hide();
				GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
				MyPlayer.instance.tutorial.SelectItemId = 28;
				// Tops the player up to 5 apples for this step. Example: 2 apples adds 3, none
				// adds 5, and 5 or more adds nothing.
				PlayerItemsTemplate playerItemsTemplate = MyPlayer.instance.items.Items.Find((PlayerItemsTemplate itm) => itm.itemInfo.itemName == "Apple");
				if (playerItemsTemplate == null || playerItemsTemplate.itemCount < 5)
				{
					if (playerItemsTemplate == null)
					{
						MyPlayer.instance.AddItem("Apple", 5, "Tutorial", false);
					}
					else
					{
						MyPlayer.instance.AddItem("Apple", 5 - playerItemsTemplate.itemCount, "Tutorial", false);
					}
				}
				break;
			case EnergyQuestTutorialStep.ClaimReward:
				UpdateTextNextPosition(Vector2.up * 0f, TutorialStage.Energy);
				break;
			case EnergyQuestTutorialStep.End:
				TextBackNext.Hide();
				break;
			}
		}

		public void NextStepEnergy()
		{
			ResetStepValues();
			EnergyQuestTutorialStep step = (EnergyQuestTutorialStep)((int)MyPlayer.instance.tutorial.EnergyQuestTutorialStep + 1);
			SetEnergyStep(step);
		}

		/// <summary>
		/// Rope quest version of SetStep, using the "#RopeTutorStep" keys.
		/// </summary>
		public void SetRopeStep(RopeQuestTutorialStep step)
		{
			if (MyPlayer.instance.tutorial.RopeQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.RopeQuestTutorialStep = step;
			DescriptionNext.text = Localization.GetText("#RopeTutorStep" + (int)(MyPlayer.instance.tutorial.RopeQuestTutorialStep + 1));
			Description.text = Localization.GetText("#RopeTutorStep" + (int)(MyPlayer.instance.tutorial.RopeQuestTutorialStep + 1));
			StopAllCoroutines();
			switch (MyPlayer.instance.tutorial.RopeQuestTutorialStep)
			{
			case RopeQuestTutorialStep.Prepare:
			{
				PlayerItemsTemplate playerItemsTemplate = MyPlayer.instance.items.Items.Find((PlayerItemsTemplate itm) => itm.itemInfo.itemName == "Leaf");
				// With 5 or more leaves already held, the Prepare step skips itself at once by
				// calling NextStepRope through the scene's controller instance.
				if (playerItemsTemplate != null && playerItemsTemplate.itemCount >= 5)
				{
					SceneTutorial.instance.tutorialController.NextStepRope();
				}
				break;
			}
			case RopeQuestTutorialStep.Progress:
				// Glows both the craft menu button and the inventory button and records a rope as
				// the item the step waits for.
				GlowEffect(SceneController.instance.CraftButtonTransform, GlowTarget.InventoryMenu);
				GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
				MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Rope", 1);
				TextBackNext.Hide();
				break;
			case RopeQuestTutorialStep.End:
				TextBackNext.Hide();
				break;
			}
		}

		public void NextStepRope()
		{
			ResetStepValues();
			RopeQuestTutorialStep step = (RopeQuestTutorialStep)((int)MyPlayer.instance.tutorial.RopeQuestTutorialStep + 1);
			SetRopeStep(step);
		}

		public void NextStepBonFire()
		{
			ResetStepValues();
			BonfireQuestTutorialStep step = (BonfireQuestTutorialStep)((int)MyPlayer.instance.tutorial.BonfireQuestTutorialStep + 1);
			SetBonfireStep(step);
		}

		/// <summary>
		/// Bonfire quest version of SetStep, using the "#BonfireTutorStep" keys.
		/// </summary>
		public void SetBonfireStep(BonfireQuestTutorialStep step)
		{
			if (MyPlayer.instance.tutorial.BonfireQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.BonfireQuestTutorialStep = step;
			DescriptionNext.text = Localization.GetText("#BonfireTutorStep" + (int)(MyPlayer.instance.tutorial.BonfireQuestTutorialStep + 1));
			Description.text = Localization.GetText("#BonfireTutorStep" + (int)(MyPlayer.instance.tutorial.BonfireQuestTutorialStep + 1));
			StopAllCoroutines();
			switch (MyPlayer.instance.tutorial.BonfireQuestTutorialStep)
			{
			case BonfireQuestTutorialStep.Progress:
				MyPlayer.instance.tutorial.neadItem = new ResourceAddItem("Bonfire", 1);
				GlowEffect(SceneController.instance.CraftButtonTransform, GlowTarget.InventoryMenu);
				GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
				TextBackNext.Hide();
				break;
			case BonfireQuestTutorialStep.LetsMakeFire:
				UpdateBack(new Vector2(-250f, 50f), new Vector2(1300f, 1300f));
				TextBackNext.Show(new Vector2(0f, -200f), TutorialStage.Bonfire);
				break;
			case BonfireQuestTutorialStep.CloseInventory:
				UpdateBack(new Vector2(270f, 220f), new Vector2(1500f, 1500f));
				UpdateTextPosition(Vector2.zero);
				TextBackNext.Hide();
				break;
			case BonfireQuestTutorialStep.BuildMode:
				UpdateBack(new Vector2(-320f, 170f), new Vector2(1500f, 1500f));
				UpdateTextPosition(Vector2.up * -200f);
				TextBackNext.Hide();
				// _currentPanel is not set here, so the panel locked is whichever one
				// ResetStepValues last re-enabled.
				_disabledPanels.Add(_currentPanel);
				SetPanelEnable(false);
				break;
			case BonfireQuestTutorialStep.BonfireMenu:
				UpdateBack(new Vector2(0f, -190f), new Vector2(2500f, 1000f));
				UpdateTextPosition(Vector2.zero);
				DisablePanel(SceneController.instance.tutorialObject.btnInventory.transform);
				TextBackNext.Hide();
				break;
			case BonfireQuestTutorialStep.SelectBonfire:
				DisablePanel(SceneController.instance.tutorialObject.btnInventory.transform);
				UpdateTextPosition(Vector2.zero);
				TextBackNext.Hide();
				break;
			case BonfireQuestTutorialStep.FindPlace:
				Back.gameObject.SetActive(false);
				UpdateTextPosition(Vector2.zero);
				TextBackNext.Hide();
				// Locks the action, inventory and build buttons and shakes the place button,
				// leaving placement as the only action.
				DisablePanel(SceneController.instance.tutorialObject.BtnAction.transform);
				DisablePanel(SceneController.instance.tutorialObject.btnInventory.transform);
				DisablePanel(SceneController.instance.tutorialObject.bntbuild.transform);
				ShakeEffect(SceneController.instance.tutorialObject.BuildButton.transform);
				break;
			case BonfireQuestTutorialStep.CloseBuildingMode:
				UpdateBack(new Vector2(-270f, 220f), new Vector2(1500f, 1500f));
				UpdateTextPosition(Vector2.up * -200f);
				TextBackNext.Hide();
				break;
			case BonfireQuestTutorialStep.Final:
				TextBack.gameObject.SetActive(false);
				UpdateBack(Vector2.zero, new Vector2(1500f, 1500f));
				TextBackNext.Show(new Vector2(0f, -200f), TutorialStage.Bonfire);
				break;
			case BonfireQuestTutorialStep.End:
				Back.gameObject.SetActive(false);
				TextBackNext.Hide();
				break;
			}
		}

		/// <summary>
		/// Hunt quest version of SetStep, using the "#HuntTutorStep" keys.
		/// </summary>
		public void SetHuntStep(HuntQuestTutorialStep step)
		{
			if (MyPlayer.instance.tutorial.HuntQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.HuntQuestTutorialStep = step;
			DescriptionNext.text = Localization.GetText("#HuntTutorStep" + (int)(MyPlayer.instance.tutorial.HuntQuestTutorialStep + 1));
			Description.text = Localization.GetText("#HuntTutorStep" + (int)(MyPlayer.instance.tutorial.HuntQuestTutorialStep + 1));
			StopAllCoroutines();
			switch (MyPlayer.instance.tutorial.HuntQuestTutorialStep)
			{
			case HuntQuestTutorialStep.Progress:
				TextBackNext.Hide();
				// Points the spear marker every frame at the nearest animal of type 1017.
				StartCoroutine(SetToTargetAnimal(1017));
				break;
			case HuntQuestTutorialStep.OpenInventory:
				UpdateBack(new Vector2(0f, -220f), new Vector2(2900f, 1500f));
				UpdateTextPosition(new Vector2(0f, 0f));
				GlowEffect(SceneController.instance.tutorialObject.btnInventory.transform, GlowTarget.InventoryButton);
				break;
			case HuntQuestTutorialStep.ResourcesInfo:
				TextBackNext.Show(new Vector2(0f, -250f), TutorialStage.Hunt);
				TextBack.gameObject.SetActive(false);
				UpdateBack(new Vector2(-70f, 40f), new Vector2(2300f, 1500f));
				break;
			case HuntQuestTutorialStep.EggsInfo:
				UpdateBack(new Vector2(-70f, 40f), new Vector2(2300f, 1500f));
				TextBackNext.Show(new Vector2(0f, -250f), TutorialStage.Hunt);
				break;
			case HuntQuestTutorialStep.CloseMenu:
				UpdateBack(new Vector2(320f, 240f), new Vector2(1500f, 1500f));
				TextBackNext.Hide();
				UpdateTextPosition(new Vector2(0f, -250f));
				break;
			case HuntQuestTutorialStep.End:
				Back.gameObject.SetActive(false);
				TextBack.gameObject.SetActive(false);
				TextBackNext.Hide();
				break;
			}
		}

		public void NextStepHunt()
		{
			ResetStepValues();
			HuntQuestTutorialStep step = (HuntQuestTutorialStep)((int)MyPlayer.instance.tutorial.HuntQuestTutorialStep + 1);
			SetHuntStep(step);
		}

		/// <summary>
		/// Dino quest version of SetStep, using the "#DinoTutorStep" keys.
		/// </summary>
		public void SetDinoStep(DinoQuestTutorialStep step)
		{
			if (MyPlayer.instance.tutorial.DinoQuestTutorialStep >= step && !MyPlayer.instance.tutorial.CanBreakStep)
			{
				return;
			}
			MyPlayer.instance.tutorial.DinoQuestTutorialStep = step;
			DescriptionNext.text = Localization.GetText("#DinoTutorStep" + (int)(MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1));
			Description.text = Localization.GetText("#DinoTutorStep" + (int)(MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1));
			StopAllCoroutines();
			switch (MyPlayer.instance.tutorial.DinoQuestTutorialStep)
			{
			case DinoQuestTutorialStep.OpenDinoMenu:
				UpdateBack(new Vector2(260f, 240f), new Vector2(1500f, 1500f));
				UpdateTextPosition(new Vector2(0f, -200f));
				// Locks the main controller panel, then re-enables only the pet tame panel's call
				// button.
				_currentPanel = SceneController.instance.panelController.transform;
				_disabledPanels.Add(_currentPanel);
				SetPanelEnable(false);
				SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform().GetComponent<Button>().enabled = true;
				break;
			case DinoQuestTutorialStep.SelectGalimim:
				UpdateBack(new Vector2(-150f, 100f), new Vector2(2500f, 1000f));
				HighlightEffect(SceneOption.instance.panelPet.GetDinoTransform("Dodo"), 1.05f);
				UpdateTextPosition(new Vector2(0f, -250f));
				break;
			case DinoQuestTutorialStep.TameGalimim:
				UpdateBack(new Vector2(200f, -200f), new Vector2(2500f, 1500f));
				GradientEffect(SceneOption.instance.panelPet.panelPetTame.GetButtonTameTransform(), 0.4f, 0.9f);
				UpdateTextPosition(Vector2.zero);
				// The pet panel is locked after the gradient starts, and the tame button is
				// re-enabled last so it stays the only working control.
				_currentPanel = SceneOption.instance.panelPet.transform;
				_disabledPanels.Add(_currentPanel);
				SetPanelEnable(false);
				SceneOption.instance.panelPet.panelPetTame.GetButtonTameTransform().GetComponent<Button>().enabled = true;
				break;
			case DinoQuestTutorialStep.CallGalimim:
				UpdateBack(new Vector2(200f, -200f), new Vector2(2500f, 1500f));
				GradientEffect(SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform(), 0.4f, 0.9f);
				UpdateTextPosition(Vector2.zero);
				DisablePanel(SceneOption.instance.panelPet.transform);
				SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform().GetComponent<Button>().enabled = true;
				break;
			case DinoQuestTutorialStep.CloseMenu:
				TextBackNext.Hide();
				UpdateBack(new Vector2(320f, 240f), new Vector2(1500f, 1500f));
				UpdateTextPosition(new Vector2(0f, 0f));
				GradientEffect(SceneOption.instance.panelOption.CloseButton.transform, 0.2f, 0.9f);
				// Locks the info button through DisablePanel and also switches off its Button
				// directly.
				DisablePanel(SceneOption.instance.panelPet.panelPetTame.InfoButton.transform);
				SceneOption.instance.panelPet.panelPetTame.InfoButton.enabled = false;
				break;
			case DinoQuestTutorialStep.MountInfo:
				TextBack.gameObject.SetActive(false);
				UpdateBack(new Vector2(300f, -180f), new Vector2(1500f, 1500f));
				TextBackNext.Show(new Vector2(0f, -250f), TutorialStage.Dino);
				DisablePanel(SceneController.instance.panelController.transform);
				SceneOption.instance.panelPet.panelPetTame.GetButtonCallTransform().GetComponent<Button>().enabled = true;
				break;
			case DinoQuestTutorialStep.MountUp:
				TextBackNext.Hide();
				UpdateBack(new Vector2(300f, -180f), new Vector2(1500f, 1500f));
				UpdateTextPosition(new Vector2(0f, 0f));
				DisablePanel(SceneController.instance.panelController.transform);
				SceneController.instance.tutorialObject.MountButton.GetComponent<Button>().enabled = true;
				ShakeEffect(SceneController.instance.tutorialObject.MountButton.transform);
				break;
			case DinoQuestTutorialStep.PetInfo:
				Hand.gameObject.SetActive(false);
				UpdateBack(new Vector2(0f, 0f), new Vector2(1500f, 1500f));
				TextBack.gameObject.SetActive(false);
				MessagePanel.ShowMessage(Localization.GetText("#DinoTutorStep" + (int)(MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1)), TutorialStage.Dino);
				break;
			case DinoQuestTutorialStep.End:
				Back.gameObject.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// Locks a panel's input for the current step and records it so ResetStepValues unlocks it
		/// when the step changes.
		/// </summary>
		public void DisablePanel(Transform panelTransform)
		{
			_currentPanel = panelTransform;
			_disabledPanels.Add(_currentPanel);
			SetPanelEnable(false);
		}

		/// <summary>
		/// Advances the dino quest after the shared cleanup; the next enum value always passes the
		/// SetDinoStep guard.
		/// </summary>
		public void NextStepDino()
		{
			ResetStepValues();
			DinoQuestTutorialStep step = (DinoQuestTutorialStep)((int)MyPlayer.instance.tutorial.DinoQuestTutorialStep + 1);
			SetDinoStep(step);
		}

		public void ShowGiftTutorial()
		{
			GiftTutorial.SetActive(value: true);
		}
	}
}
