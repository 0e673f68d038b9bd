/*
 * Runs a fixed tutorial sequence on the game UI. StartTutorial gives starting items, reports step
 * 1 to analytics and enters the first step; later steps are entered by SetStep calls from outside.
 * Each step moves a single arrow to a marker transform, rotates it, starts a looping DOTween on
 * it, and locks or unlocks the buttons involved, while TutorialBack is placed over the button to
 * press. The End step restores the buttons and toggles saved by the DinoInventory and Tame steps,
 * so those steps must run before End.
 */
using Survival.Interface.Game;
using Survival.Interface.Game.Pet;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialController : MonoBehaviour {

    /// <summary>
    /// Values are in order of play; None means no tutorial step is set.
    /// </summary>
    public enum TutorialSteps
    {
        None = -1,
        GiftAndJoystic = 0,
        Inventory = 1,
        DinoInventory = 2,
        Tame = 3,
        Close = 4,
        End = 5
    }

    public static TutorialController instance;

    public bool IsActive;
    public TutorialSteps TutorialStep = TutorialSteps.None;

    PanelInteraction panelInteraction;
    [Header("Интерфейс туториала")]
    public GameObject TutorialArrow;
    private RectTransform TutorialArrowRect;
    public RectTransform TutorialBack;
    /// <summary>
    /// Sizes for TutorialBack; Tame switches to the wide one and Close returns to the normal one.
    /// </summary>
    private Vector2 normalSize=new Vector2(1700,1700);
    private Vector2 bigSize=new Vector2(4100,1500);
    private Vector2 verybigSize=new Vector2(6000,1500);
    private Transform oldTransform;
    /// <summary>
    /// Buttons and toggles locked during the dino and tame steps, kept so End can make them
    /// interactable again.
    /// </summary>
    private Button[] deactiveButton;
    private Button[] deactiveButton2;
    private Toggle[] deactiveToggle;

    private Button Inventory;
    private RectTransform InventoryRect;

    private void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        panelInteraction = SceneController.instance.panelInteraction;
        TutorialArrowRect = TutorialArrow.GetComponent<RectTransform>();
        Inventory = panelInteraction.Inventory;
        InventoryRect = Inventory.GetComponent<RectTransform>();
    }



    /// <summary>
    /// Bobs the transform 15 units up and back every 0.2 seconds forever; SetUpdate(true) keeps the
    /// tween moving when Time.timeScale is 0.
    /// </summary>
    void AnimationVerticalMove(Transform t){
        t.DOMoveY(t.position.y+15, 0.2f)
        .SetLoops(-1, LoopType.Yoyo)
        .SetUpdate(true);
    }

    void AnimationHorizontalMove(Transform t){
        t.DOMoveX(t.position.x+15, 0.2f)
        .SetLoops(-1, LoopType.Yoyo)
        .SetUpdate(true);
    }

    void AnimationDiagonalMove(Transform t){
        t.DOMove(new Vector3(t.position.x+15, t.position.y+15, t.position.z), 0.2f)
        .SetLoops(-1, LoopType.Yoyo)
        .SetUpdate(true);
    }

    /// <summary>
    /// Unlike the other animations this shake has no SetUpdate(true), so it follows Time.timeScale.
    /// </summary>
    void AnimationShakeMove(Transform t){
        t.DOShakePosition(1, new Vector3(6, 0, 0), 10, 90, false, true).SetLoops(-1);
    }

    public void StartTutorial(){
        MyPlayer.instance.AddStartItemsTutorial();
        MyAnalytics.Tutorial(1);
        IsActive = true;
        SetStep(TutorialSteps.GiftAndJoystic);
    }
    
    /// <summary>
    /// Canvas.ForceUpdateCanvases runs first so that the marker and button positions read below
    /// reflect the current layout.
    /// </summary>
    public void SetStep(TutorialSteps step){
        TutorialStep = step;
        Canvas.ForceUpdateCanvases();
        switch (TutorialStep)
        {
            // First step: every child of the offer panel is hidden except the gift button, the
            // joystick is hidden and the inventory button locked until the gift step is done.
            case TutorialSteps.GiftAndJoystic:
                Inventory.interactable = false;
                var panel = panelInteraction.OfferPanel.transform;
                for (int i = 0; i < panel.childCount; i++)
                {
                    panel.GetChild(i).gameObject.SetActive(false);
                    
                }

                panelInteraction.GiftButton.gameObject.SetActive(true);
                panelInteraction._joystick.SetActive(false);
                TutorialArrow.transform.position = panelInteraction._giftArrowPosition.position;
                TutorialArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                TutorialArrow.SetActive(true);
                AnimationVerticalMove(TutorialArrow.transform);
                AnimationShakeMove(SceneController.instance.panelInteraction.GiftImage.transform);
                break;
            // Kills the gift shake and the arrow's bounce before starting the diagonal move, since
            // tweens on the same transform would otherwise run together.
            case TutorialSteps.Inventory:
                Inventory.interactable = true;
                SceneController.instance.panelInteraction.GiftImage.transform.DOKill();
                TutorialArrow.transform.DOKill();
                TutorialArrow.transform.position = panelInteraction._inventoryArrowPosition.position;
                TutorialArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 45));
                TutorialArrow.SetActive(true);
                AnimationDiagonalMove(TutorialArrow.transform);
                break;
            // Locks every button and toggle under the option panel, then unlocks only the dino
            // button and shakes its first child, which is kept in oldTransform for the next step
            // to stop.
            case TutorialSteps.DinoInventory:
                TutorialArrow.transform.DOKill();
                deactiveButton = SceneOption.instance.panelOption.GetComponentsInChildren<Button>();
                foreach (var item in deactiveButton)
                {
                    item.interactable = false;
                }
                deactiveToggle = SceneOption.instance.panelOption.GetComponentsInChildren<Toggle>();
                foreach (var item in deactiveToggle)
                {
                    item.interactable = false;
                }
                SceneOption.instance.panelOption.DinoButton.interactable = true;

                var dinoButton = SceneOption.instance.panelOption.DinoButton.transform;
                TutorialBack.transform.position = dinoButton.position;
                TutorialBack.gameObject.SetActive(true);

                TutorialArrow.transform.position = SceneOption.instance.panelOption._dinoArrowPosition.position;
                TutorialArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                TutorialArrow.SetActive(true);
                AnimationVerticalMove(TutorialArrow.transform);

                oldTransform = dinoButton.GetChild(0);
                AnimationShakeMove(oldTransform);
                break;
                // Opens the pet with id 0 by clicking its template, then relocks all option-panel
                // buttons before unlocking only the tame button.
                case TutorialSteps.Tame:
                TutorialArrow.transform.DOKill();
                // oldTransform is set in the DinoInventory step; entering Tame without it leaves
                // it null.
                oldTransform.DOKill();

                var plist = SceneOption.instance.panelOption._dodoPanel;
                for (int i = 0; i < plist.childCount; i++)
                {
                    PanelPetTemplate pp = plist.GetChild(i).GetComponent<PanelPetTemplate>();
                    if(pp.id == 0){
                        pp.Click();
                        break;
                    }
                }

                deactiveButton2 = SceneOption.instance.panelOption.GetComponentsInChildren<Button>();
                foreach (var item in deactiveButton2)
                {
                    item.interactable = false;
                }
                SceneOption.instance.panelPet.panelPetTame.TameButton.interactable = true;

                var tameButton = SceneOption.instance.panelPet.panelPetTame.TameButton.transform;
                TutorialBack.sizeDelta = verybigSize;
                TutorialBack.transform.position = tameButton.position;
                TutorialBack.gameObject.SetActive(true);

                TutorialArrow.transform.position = SceneOption.instance.panelPet.panelPetTame._tameArrowPosition.position;
                TutorialArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                TutorialArrow.SetActive(true);
                AnimationHorizontalMove(TutorialArrow.transform);
                break;
                 // Only the close button is unlocked and the recall button is locked, so closing
                 // the panel is the single available action.
                 case TutorialSteps.Close:
                TutorialArrow.transform.DOKill();
                SceneOption.instance.panelOption.CloseButton.interactable = true;
                SceneOption.instance.panelPet.panelPetTame.RecallButton.interactable = false;
                var closeButton = SceneOption.instance.panelOption.CloseButton.transform;
                TutorialBack.sizeDelta = normalSize;
                TutorialBack.transform.position = closeButton.position;
                TutorialBack.gameObject.SetActive(true);

                TutorialArrow.transform.position = SceneOption.instance.panelOption._closeArrowPosition.position;
                TutorialArrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
                TutorialArrow.SetActive(true);
                AnimationVerticalMove(TutorialArrow.transform);
                break;
                // deactiveButton, deactiveButton2 and deactiveToggle are null unless the
                // DinoInventory and Tame steps ran, and the foreach loops then throw.
                case TutorialSteps.End:
                TutorialArrow.transform.DOKill();
                 TutorialBack.gameObject.SetActive(false);
                TutorialArrow.SetActive(false);
                panelInteraction._joystick.SetActive(true);
                foreach (var item in deactiveButton)
                {
                    item.interactable = true;
                }
                foreach (var item in deactiveButton2)
                {
                    item.interactable = true;
                }
                foreach (var item in deactiveToggle)
                {
                    item.interactable = true;
                }
                panelInteraction.UpdateDinoIndicator();
                panelInteraction.UpdateIndicator();
                panelInteraction.UpdateGoldenWeapon();
                IsActive = false;
                break;
        }
    }
}
