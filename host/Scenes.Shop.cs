/*
 * Fills the shop-side UI scenes when ShopParts gets a scene's name. UI_Offer gets the offer screen
 * with its reward canvas, checker and no-ads popup; UI_Option the shop page and sales inside the
 * options menu; UI_Roulette the two eggs and their info panels; UI_Other the daily reward and
 * video-not-loaded popups; UI_RewardedChest the parachute chest. Four of the five builders find
 * the scene's own controller with FindObjectOfType. Each builder lays out panels with the Part,
 * Parts and Template helpers, links the panels to each other, hides them and hands the finished
 * panels to that controller. List items are made as inactive templates for the panels to copy.
 */
using Survival.Interface.Game;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Roulette;
using Survival.Interface.Game.Sales;
using Survival.Interface.Game.Shop;
using Survival.Interface.RewardedChest;
using UniRx;
using UniRx.Triggers;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The shop, sales, offers, the reward panel, the egg roulette, the daily reward and the parachute chest:
    // the panels of their scenes with the lists, list templates and references the scenes set.
    public static partial class Scenes
    {
        /// <summary>
        /// Scene names with no case get nothing here. UI_Option and UI_Other are also handled by
        /// ServiceParts.
        /// </summary>
        static partial void ShopParts(string scene)
        {
            switch (scene)
            {
                case "UI_Offer":
                    ShopScenes.Offer();
                    break;
                case "UI_Option":
                    ShopScenes.Shop();
                    break;
                case "UI_Roulette":
                    ShopScenes.Roulette();
                    break;
                case "UI_Other":
                    ShopScenes.DailyReward();
                    break;
                case "UI_RewardedChest":
                    ShopScenes.RewardedChest();
                    break;
            }
        }

        // Kept apart from the other areas' helpers of this partial class (the shared ones are in Scenes.cs).
        private static class ShopScenes
        {
            // ---- UI_Offer: the offer screen, the reward panel, the offer scheduler, the no-ads nag ----

            // Interface variants of PanelOfferBuy by their place in its arrays (Common, Ad_Base, Subscription,
            // Common_Div, Art_PigInPoke, Common_Dino).
            private static readonly int[] OfferVariants = { 0, 7, 9, 10, 11, 12 };

            public static void Offer()
            {
                // The scene's SceneOffer has to exist already. It receives the panel, reward
                // panel, checker and item info at the end.
                var sceneOffer = Object.FindObjectOfType<SceneOffer>();

                GameObject canvas = CanvasRoot("CanvasOffer");
                GameObject window = Child(canvas, "OfferWindow");
                // The window is hidden; GoToShop keeps a reference to it below.
                window.SetActive(false);
                var panel = Part<PanelOfferBuy>(window, "PanelOfferBuy");
                // The variants have to exist before the next lines read InterfaceVariants at
                // indexes 0, 10, 11 and 9. Each of these is a built variant; any other index would
                // hold null.
                OfferVariantsOf(panel);
                // Six good boxes, OfferGoodBox_0 to OfferGoodBox_5, go on variant 0, and six card
                // boxes on variant 10.
                panel.OfferGoodBoxes = Parts<OfferGoodBox>(panel.InterfaceVariants[0], "OfferGoodBox", 6);
                panel.OfferCardBoxes = Parts<OfferGoodBox>(panel.InterfaceVariants[10], "OfferCardBox", 6);
                // Six sprites named Cinema_0 to Cinema_5.
                panel.CinemaSprites = Arts("Cinema", 6);
                // The currency sprites keep this fixed order: SAPPHIRE, GOLD, ANCILLARY.
                panel.CurrencySprites = new[] { Art("SAPPHIRE"), Art("GOLD"), Art("ANCILLARY") };

                var scroll = Part<OfferScroll>(panel.gameObject, "OfferScroll");
                // The UniRx drag and end-drag triggers give the scroller observable drag events on
                // its own object.
                scroll.gameObject.AddComponent<ObservableDragTrigger>();
                scroll.gameObject.AddComponent<ObservableEndDragTrigger>();
                scroll.OfferPanel = panel;
                // The adapter gets a ScrollRect child and the offer-box prefab.
                scroll.adapterParams = new OfferScroll.MyParams
                {
                    scrollRect = Part<ScrollRect>(scroll.gameObject, "ScrollRect"),
                    prefab = OfferBoxPrefab()
                };
                panel.OffersScroll = scroll;

                var goToShop = Part<GoToShop>(canvas, "GoToShop");
                // GoToShop points at the offer window rather than at the panel and starts hidden.
                // The panel reaches it through GoToPanel.
                goToShop.PanelOffer = window;
                goToShop.gameObject.SetActive(false);
                panel.GoToPanel = goToShop;

                var info = Part<RewardItemInfo>(canvas, "RewardItemInfo");
                info.gameObject.SetActive(false);
                // The pig-in-poke sits on variant 11 with a Back image and three stars, Star_0 to
                // Star_2.
                var pigInPoke = Part<PigInPokeOffer>(panel.InterfaceVariants[11], "PigInPoke");
                Part<Image>(pigInPoke.gameObject, "Back");
                Parts<Image>(pigInPoke.gameObject, "Star", 3);
                // Its reward info is a roulette egg-info panel on the offer canvas. The template
                // and the panel point at each other, the same pairing Roulette builds.
                pigInPoke.RewardInfo = Part<PanelRouletteEggInfo>(canvas, "PanelRouletteEggInfo");
                var pigInPokeItem = Template<PanelRouletteEggInfoTemplate>(pigInPoke.RewardInfo.gameObject, "EggInfoTemplate");
                pigInPokeItem.panelEggInfo = pigInPoke.RewardInfo;
                pigInPoke.RewardInfo.panelTemplateRectTransform = (RectTransform)pigInPokeItem.transform;
                pigInPoke.RewardInfo.gameObject.SetActive(false);
                var subscriptionInfo = Part<SubscriptionInfo>(panel.InterfaceVariants[9], "SubscriptionInfo");
                subscriptionInfo.gameObject.SetActive(false);

                // The reward panel gets a canvas of its own and is given both to the offer panel
                // and to SceneOffer.
                RewardPanel reward = RewardPanelOf(CanvasRoot("CanvasReward"));
                panel.RewardPanel = reward;

                GameObject checkerObject = new GameObject("OfferChecker");
                // The object is made inactive before the checker is added, so Unity holds back the
                // checker's Awake and OnEnable until it is switched on. OfferPanel is set in the
                // meantime.
                checkerObject.SetActive(false);
                var checker = checkerObject.AddComponent<OfferChecker>();
                checker.OfferPanel = panel;

                // its RewardPanel and GoToShop are the scene's ones, filled in as the scene would
                sceneOffer.gameObject.AddComponent<OfferInstaller>();

                // The no-ads offer is a new root object; its panel and timer text start hidden.
                var noAds = new GameObject("NoAdsOffer").AddComponent<NoAdsOffer>();
                noAds.panel = Child(noAds.gameObject, "NoAdsPanel");
                noAds.textTimer = Part<Text>(noAds.panel, "TextTimer");
                noAds.panel.SetActive(false);

                sceneOffer.PanelOffer = panel;
                sceneOffer.RewardPanel = reward;
                sceneOffer.Checker = checker;
                sceneOffer.RewardItemInfo = info;
            }

            private static void OfferVariantsOf(PanelOfferBuy panel)
            {
                // Thirteen slots cover indexes 0 to 12. Only the six in OfferVariants are filled;
                // the rest stay null in every array.
                const int count = 13;
                panel.InterfaceVariants = new GameObject[count];
                panel.TextsTime = new Text[count];
                panel.TextsCost = new Text[count];
                panel.TextsOffer = new Text[count];
                panel.CurrencyImages = new Image[count];
                panel.IntervalTexts = new Text[count];
                panel.CinemaScreens = new Image[count];
                panel.OldCostTexts = new Text[count];
                panel.OldCostContainers = new GameObject[count];
                panel.WatchButton = new Button[count];
                panel.ClaimButtons = new Button[count];
                panel.BuyButtons = new Button[count];
                panel.ClaimButtonTexts = new Text[count];
                panel.ClaimButtonDisabledTexts = new Text[count];
                panel.NewRewardedWatchTimer = new Text[count];
                panel.NotRewardedContainer = new GameObject[count];
                panel.TimerScreenImages = new Image[count];
                foreach (int v in OfferVariants)
                {
                    // Variant_0, Variant_7 and the others start hidden.
                    GameObject variant = Child(panel.gameObject, "Variant_" + v);
                    variant.SetActive(false);
                    panel.InterfaceVariants[v] = variant;
                    panel.TextsTime[v] = Part<Text>(variant, "TextTime");
                    panel.TimerScreenImages[v] = Part<Image>(variant, "TimerScreen");
                    panel.TextsOffer[v] = Part<Text>(variant, "TextOffer");
                    panel.BuyButtons[v] = Part<Button>(variant, "BtnBuy");
                    // The cost text and currency image hang under the buy button, the claim texts
                    // under the claim button and the watch text under the watch button, so each
                    // button is made before its children.
                    panel.TextsCost[v] = Part<Text>(panel.BuyButtons[v].gameObject, "TextCost");
                    panel.CurrencyImages[v] = Part<Image>(panel.BuyButtons[v].gameObject, "Currency");
                    panel.OldCostContainers[v] = Child(variant, "OldCost");
                    panel.OldCostTexts[v] = Part<Text>(panel.OldCostContainers[v], "TextOldCost");
                    panel.ClaimButtons[v] = Part<Button>(variant, "BtnClaim");
                    panel.ClaimButtonTexts[v] = Part<Text>(panel.ClaimButtons[v].gameObject, "TextClaim");
                    panel.ClaimButtonDisabledTexts[v] = Part<Text>(panel.ClaimButtons[v].gameObject, "TextClaimLocked");
                    panel.IntervalTexts[v] = Part<Text>(variant, "TextInterval");
                    panel.WatchButton[v] = Part<Button>(variant, "BtnWatch");
                    panel.NewRewardedWatchTimer[v] = Part<Text>(panel.WatchButton[v].gameObject, "TextWatch");
                    panel.NotRewardedContainer[v] = Child(variant, "NotRewarded");
                    panel.CinemaScreens[v] = Part<Image>(variant, "CinemaScreen");
                }
            }

            private static RectTransform OfferBoxPrefab()
            {
                GameObject prefab = EngineLoop.NewPrefab("OfferBox");
                prefab.AddComponent<ObservablePointerClickTrigger>();
                var box = prefab.AddComponent<OfferBox>();
                // The reactive properties start at false and a null string.
                box.Looked = new BoolReactiveProperty();
                box.ImagePath = new StringReactiveProperty();
                box.Selected = new BoolReactiveProperty();
                // The cast throws unless the prefab's transform is a RectTransform.
                return (RectTransform)prefab.transform;
            }

            private static RewardPanel RewardPanelOf(GameObject canvas)
            {
                const int boxes = 6;
                var reward = Part<RewardPanel>(canvas, "RewardPanel");
                GameObject table = Child(reward.gameObject, "RewardTable");
                reward.RewardTable = (RectTransform)table.transform;
                // The table's single GridLayoutGroup is the only entry in grids.
                reward.grids = new[] { table.AddComponent<GridLayoutGroup>() };
                reward.OfferRewardBoxes = Parts<OfferRewardBox>(table, "OfferRewardBox", boxes);
                reward.RaysImage = new RectTransform[boxes];
                for (int i = 0; i < boxes; i++)
                {
                    // Rays_0 to Rays_5 sit beside the six boxes in the table. Each holds a
                    // RetroRays part that keeps the transforms of its four ray images.
                    GameObject rays = Child(table, "Rays_" + i);
                    reward.RaysImage[i] = (RectTransform)rays.transform;
                    var retro = Part<RetroRaysReward>(rays, "RetroRays");
                    retro.RayMain = Part<Image>(retro.gameObject, "RayMain").transform;
                    retro.RayBack = Part<Image>(retro.gameObject, "RayBack").transform;
                    retro.RayFront = Part<Image>(retro.gameObject, "RayFront").transform;
                    retro.RayAditional = Part<Image>(retro.gameObject, "RayAditional").transform;
                }
                reward.gameObject.SetActive(false);
                return reward;
            }

            // ---- UI_Option: the shop with its pages and sales ----

            public static void Shop()
            {
                // SceneOption receives panelShop. The menu comes through InScene, so it is the
                // same PanelOption that OptionMenu builds or finds.
                var option = Object.FindObjectOfType<SceneOption>();
                PanelOption menu = InScene<PanelOption>("UI_Option", "PanelOption");
                menu.gameObject.SetActive(false);
                // Resizes only when there are fewer than ten slots. Null or seven slots become ten
                // with existing entries kept, while twelve is left alone. GroupBack is resized
                // alongside.
                if (menu.panelGroup == null || menu.panelGroup.Length < 10)
                {
                    System.Array.Resize(ref menu.panelGroup, 10);
                    System.Array.Resize(ref menu.GroupBack, 10);
                }
                PanelShop shop = Part<PanelShop>(menu.gameObject, "PanelShop");
                shop.gameObject.SetActive(false);
                // The shop takes its tab's slot in the menu, with a ShopBack background under the
                // menu.
                menu.panelGroup[(int)OptionTabs.Shop] = shop.gameObject;
                menu.GroupBack[(int)OptionTabs.Shop] = Child(menu.gameObject, "ShopBack");
                option.panelShop = shop;
                shop.shopGold = Part<PanelShopGold>(shop.gameObject, "PanelShopGold");
                var pages = Part<ShopPageScroller>(shop.shopGold.gameObject, "PageScroller");
                // Three items to a page, copied from the slot template; page markers are copies of
                // the Image prefab under PageMarkers.
                pages.ItemsToPage = 3;
                pages.SlotTemplate = ShopSlotTemplate(shop.shopGold);
                pages.MarkerTemplate = EngineLoop.NewPrefab("PageMarker");
                pages.MarkerTemplate.AddComponent<Image>();
                pages.PageMarkersHolder = Child(shop.shopGold.gameObject, "PageMarkers").transform;
                pages.SelectedPageSprite = Art("PageSelected");
                pages.NormalPageSprite = Art("PageNormal");
                shop.shopGold.PageScroller = pages;

                var sales = Part<SalesPanelAddon>(shop.gameObject, "SalesAddon");
                // Five group-sale images, GroupSale_0 to GroupSale_4, each with a Text child named
                // Text.
                sales.GroupSaleImages = Parts<Image>(shop.gameObject, "GroupSale", 5);
                sales.GroupSaleText = new Text[5];
                for (int i = 0; i < 5; i++)
                {
                    sales.GroupSaleText[i] = Part<Text>(sales.GroupSaleImages[i].gameObject, "Text");
                }
                sales.PanelGold = shop.shopGold;
                shop.SalesAddon = sales;
                // SceneOption's SalesChecker is left for the scene's reference filling to make: it then wakes
                // before SceneOption.Awake, whose SalesAddon.Init already asks SalesChecker.Instance.
            }

            // The page's slot template: an inactive slot of the scene that the pages copy.
            private static GameObject ShopSlotTemplate(PanelShopGold shopGold)
            {
                GameObject slot = Child(shopGold.gameObject, "PanelShopSlot");
                slot.SetActive(false);
                slot.AddComponent<Button>();
                var template = slot.AddComponent<PanelShopSlotTemplate>();
                // The Button is added before the template so it can be read back here. ClickItem
                // is recorded as a persistent listener that stays with copies of the slot.
                UnityEventTools.AddPersistentListener(slot.GetComponent<Button>().onClick, template.ClickItem);
                template.panelShop = shopGold;
                GameObject ribbons = Child(slot, "Ribbons");
                // Three ribbons in this fixed order: BestPurchase, Popular, Profitable.
                template.bestPurchase = new[] { Child(ribbons, "BestPurchase"), Child(ribbons, "Popular"), Child(ribbons, "Profitable") };
                template.BonusRibbon = Child(slot, "BonusRibbon");
                template.BonusText = Child(template.BonusRibbon, "BonusText").AddComponent<Text>();
                GameObject modelBack = Child(slot, "ModelBack");
                modelBack.AddComponent<Image>();
                template.RawImageItem = Child(modelBack, "RawImageItem").AddComponent<RawImage>();
                // The timer and description texts each sit one level down, under their own holder
                // object.
                template.TimerText = Child(Child(slot, "Timer"), "TimerText").AddComponent<Text>();
                template.DescriptionText = Child(Child(slot, "Description"), "DescriptionText").AddComponent<Text>();
                return slot;
            }

            // ---- UI_Roulette: the gold and sapphire eggs with their daily-spin milestones ----

            public static void Roulette()
            {
                var sceneRoulette = Object.FindObjectOfType<SceneRoulette>();
                GameObject canvas = CanvasRoot("CanvasRoulette");
                var roulette = Part<PanelRoulette>(canvas, "PanelRoulette");
                var info = Part<PanelRouletteDayAwardInfo>(canvas, "PanelRouletteDayAwardInfo");
                // Each info panel gets an inactive template. The template's back reference and the
                // panel's panelTemplateRectTransform point at each other.
                var infoTemplate = Template<PanelRouletteDayAwardInfoTemplate>(info.gameObject, "DayAwardInfoTemplate");
                infoTemplate.panelAwardInfo = info;
                info.panelTemplateRectTransform = (RectTransform)infoTemplate.transform;
                info.gameObject.SetActive(false);
                var eggInfo = Part<PanelRouletteEggInfo>(canvas, "PanelRouletteEggInfo");
                var eggTemplate = Template<PanelRouletteEggInfoTemplate>(eggInfo.gameObject, "EggInfoTemplate");
                eggTemplate.panelEggInfo = eggInfo;
                eggInfo.panelTemplateRectTransform = (RectTransform)eggTemplate.transform;
                eggInfo.gameObject.SetActive(false);
                var take = Part<PanelRouletteTake>(canvas, "PanelRouletteTake");
                take.panelTemplateRectTransform = (RectTransform)Template<PanelRouletteTakeTemplate>(take.gameObject, "TakeTemplate").transform;
                take.gameObject.SetActive(false);

                // Index 0 is gold and 1 sapphire; slots and btns follow the same order.
                Currency[] eggs = { Currency.GOLD, Currency.SAPPHIRE };
                roulette.slots = new GameObject[eggs.Length];
                roulette.btns = new GameObject[eggs.Length];
                for (int i = 0; i < eggs.Length; i++)
                {
                    // The slot name uses the enum name, e.g. Egg_GOLD. Each egg has its own
                    // animator and day-award panel but shares the take and egg-info panels.
                    GameObject slot = Child(roulette.gameObject, "Egg_" + eggs[i]);
                    slot.AddComponent<Animator>();
                    var egg = slot.AddComponent<PanelRouletteEgg>();
                    egg.currency = eggs[i];
                    egg.panelRoulette = roulette;
                    egg.panelTake = take;
                    egg.eggInfo = eggInfo;
                    egg.dayAward = Part<PanelRouletteDay>(slot, "PanelRouletteDay");
                    egg.dayAward.dayAwardTemplate = Template<PanelRouletteDayAward>(egg.dayAward.gameObject, "DayAward").gameObject;
                    // Every day-award template's info goes to the one shared award-info panel.
                    egg.dayAward.dayAwardTemplate.GetComponent<PanelRouletteDayAward>().info = info;
                    roulette.slots[i] = slot;
                    roulette.btns[i] = Child(slot, "Buttons");
                }
                roulette.gameObject.SetActive(false);
                sceneRoulette.panelRoulette = roulette;
            }

            // ---- UI_Other: the daily login reward and the "video not loaded" popup ----

            public static void DailyReward()
            {
                var other = Object.FindObjectOfType<SceneOther>();
                var daily = Part<DailyRewardManager>(CanvasRoot("CanvasDailyReward"), "DailyRewardManager");
                // Seven slots, Day_0 to Day_6, under Content. Content is then read back as the
                // first slot's parent.
                daily.slots = Parts<PanelDailyRewardSlot>(Child(daily.gameObject, "Content"), "Day", 7);
                daily.Content = daily.slots[0].transform.parent.gameObject;
                daily.NotConnection = Child(daily.gameObject, "NotConnection");
                daily.NotConnection.SetActive(false);
                daily.gameObject.SetActive(false);
                other.dailyRewardManager = daily;

                // The popup sits on its own canvas, starts hidden and is handed to SceneOther.
                var notLoad = Part<PanelRewardNotLoad>(CanvasRoot("CanvasRewardNotLoad"), "PanelRewardNotLoad");
                notLoad.gameObject.SetActive(false);
                other.panelRewardNotLoad = notLoad;
            }

            // ---- UI_RewardedChest: the parachute chest ----

            public static void RewardedChest()
            {
                GameObject canvas = CanvasRoot("CanvasRewardedChest");
                var checker = Part<RewardedVideoChecker>(canvas, "RewardedVideoChecker");
                GameObject chest = Child(canvas, "RewardChest");
                checker.RewardChest = (RectTransform)chest.transform;
                checker.ChestTrigger = Part<ObservablePointerClickTrigger>(chest, "Chest");
                // Each Image goes on the same object as its click trigger, so that object has a
                // graphic to receive pointer clicks.
                checker.Chest = checker.ChestTrigger.gameObject.AddComponent<Image>();
                checker.ParachuteTrigger = Part<ObservablePointerClickTrigger>(chest, "Parachute");
                checker.Parachute = checker.ParachuteTrigger.gameObject.AddComponent<Image>();
                // The panel's own canvas, which the checker switches on and off; the falling chest stays on its own.
                GameObject panelCanvas = CanvasRoot("CanvasParachute");
                checker.ParachutePanel = Child(panelCanvas, "ParachutePanel");
                checker.ParachutePanel.SetActive(false);
                checker.Black = Child(panelCanvas, "Black");
                checker.Black.SetActive(false);
                // The whole parachute canvas starts hidden, its panel and Black overlay too.
                panelCanvas.SetActive(false);
            }

            // ---- helpers ----

            private static T[] Parts<T>(GameObject parent, string name, int count) where T : Component
            {
                // Names get an underscore and index, e.g. Parts of Star with count 3 gives Star_0,
                // Star_1, Star_2. A count of zero returns an empty array.
                var parts = new T[count];
                for (int i = 0; i < count; i++)
                {
                    parts[i] = Part<T>(parent, name + "_" + i);
                }
                return parts;
            }

            // A list template: an inactive item of the panel, copied for each entry.
            private static T Template<T>(GameObject panel, string name) where T : Component
            {
                GameObject template = Child(panel, name);
                // Deactivated before the component is added, so Unity holds back the component's
                // Awake until a copy or the template is switched on.
                template.SetActive(false);
                return template.AddComponent<T>();
            }

            private static Sprite[] Arts(string name, int count)
            {
                var sprites = new Sprite[count];
                for (int i = 0; i < count; i++)
                {
                    // Sprites named with an underscore and index, e.g. Cinema_0 to Cinema_5 for a
                    // count of six.
                    sprites[i] = Art(name + "_" + i);
                }
                return sprites;
            }
        }
    }
}
