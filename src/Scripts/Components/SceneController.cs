/*
 * Scene-wide hub holding references to the game UI panels, reached through the static instance set
 * in Awake. Awake also initializes the death, player chest, loot and save position panels, so
 * these must be assigned. CanvasSwitcher deactivates and reactivates this object around
 * full-screen canvases.
 */
using Survival.Interface.Game.AfterResurrect;
using Survival.Interface.Game.Building;
using Survival.Interface.Game.Die;
using Survival.Interface.Game.PlayerChest;
using UnityEngine;

public class SceneController: MonoBehaviour
{
	public static SceneController instance;

    public PanelOnPointerEvent panelOnPointerEvent;
	public PanelController panelController;
	public PanelInteraction panelInteraction;
	public PanelInteractionTame panelInteractionTame;
	public PanelInteractionRide panelInteractionRide;
    public BuildScript buildScript;
    [Header("Panels")]
    public PanelBuilding panelBuilding;
    public PanelAfterResurrect panelAfterResurrect;
    public PanelDie panelDie;
    public PanelPlayerChest panelPlayerChest;
    public PanelLoot panelLoot;
    public PanelSavePosition panelSavePosition;



    public TargetUI targetUI;
    public PanelUnderwater UnderwaterPanel;
    public Transform CraftButtonTransform;
    public GameObject DinoButtonTransform;
    public GameObject caveEffect;
    public TutorialObjectStruct tutorialObject;
	

	// Use this for initialization
	void Awake()
	{
		// Other scripts can use instance only after this object has awakened.
		instance = this;
        panelDie.Init();
        panelPlayerChest.Init();
        panelLoot.Init();
        panelSavePosition.Init();
    }

    /// <summary>
    /// Paired with OnEnable so the listener exists only while the object is active.
    /// </summary>
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(GetRef);
    }

    private void OnEnable()
    {
        Events.instance.AddListener<EventUILoaded>(GetRef);
    }

    private void GetRef(EventUILoaded arg)
    {
      
    }

    /// <summary>
    /// Disabling always hides the dino buttons. Enabling is skipped while the interaction joystick
    /// is in build mode, so isBuild true with b true leaves them unchanged.
    /// </summary>
    public void EnableDinoButtons(bool b)
    {
        if (!(panelInteraction.joystick.isBuild && b))
        {
            DinoButtonTransform.SetActive(b);

        }
    }
}
