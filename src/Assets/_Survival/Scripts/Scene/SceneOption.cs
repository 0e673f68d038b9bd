/*
 * Singleton holding the option, settings, inventory, craft, shop, pet and map panels plus a sales
 * checker. Awake initialises the option, shop and settings panels, and sets up the gold shop's
 * page scroller after the gold shop itself. The sales checker is activated and initialised only
 * when the UI-loaded event arrives, and the listener exists only while the object is enabled.
 */
using UnityEngine;

using Survival.Interface.Game;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.Shop;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Pet;
using Survival.Interface.Game.Sales;




public class SceneOption : MonoBehaviour
{

    public static SceneOption instance;

    public PanelOption panelOption;
    public PanelSettings panelSettings;
    public PanelInventory panelInventory;
    public PanelCraft panelCraft;
    public PanelShop panelShop;
    public SalesChecker Checker;
    public PanelPet panelPet;
    public PanelMap panelMap;

    private void GetRef(EventUILoaded arg)
    {
        // The checker's GameObject is activated before Init is called on it.
        Checker.gameObject.SetActive(true);
        Checker.Init();
    }
    private void Awake()
    {
        instance = this;
        panelOption.Init();
        panelShop.shopGold.Init();
        panelShop.SalesAddon.Init();
        panelSettings.Init();
        panelShop.shopGold.PageScroller.InitializePage();
    }
    private void OnDisable()
    {
        Events.instance.RemoveListener<EventUILoaded>(GetRef);

    }
    private void OnEnable()
    {
        Events.instance.AddListener<EventUILoaded>(GetRef);
    }
}
