/*
 * Main in-game option window, with tabs for player, bag, pet, craft, shop, map and settings, plus
 * entries that hand off to separate offer, news and roulette canvases. ChangeToggle is the central
 * switch. Its in-place tabs call ActiveToggle to show the matching panelGroup and GroupBack
 * entries and hide the others, then play a sound and advance matching tutorial steps. OnEnable and
 * OnDisable set and clear the global MApplication.pause and fullMenu flags, so every way of
 * deactivating the panel releases the pause. Init must be called to receive EventOpenCraftPlace,
 * which selects a craft place and opens the Craft tab.
 */
using Survival.Interface.Game.Offer;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game
{
    public class PanelOption : MonoBehaviour
    {
        public GameObject[] panelGroup;
        public GameObject[] GroupBack;

        public Button CloseButton;

        public GameObject TogglesMenu;
        public CraftPlaceHeader PlaceHeader;

        public GameObject ShopIndicator;

        [Header("Для туториала")]
        public Button DinoButton;
        public Transform _dinoArrowPosition;

        public Transform _closeArrowPosition;


        public Transform _dodoPanel;




        #region CODE
        int hideCounter = 0;

        public void Start()
        {
        }

        public void Init()
        {
            // Paired with the RemoveListener in OnDestroy.
            Events.instance.AddListener<EventOpenCraftPlace>(OpenCraftPlaceListener);
        }

        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventOpenCraftPlace>(OpenCraftPlaceListener);

        }


        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void ShowGroup(OptionTabs tab)
        {
            // Show runs first, so OnEnable has already set the pause flags when the tab panel is
            // switched on.
            Show();
            ChangeToggle((int)tab);
        }

        public void Hide()
        {
            // Deactivating triggers OnDisable, which clears the pause flags and restores the
            // toggles menu before the tutorial checks below run.
            gameObject.SetActive(false);
            Resources.UnloadUnusedAssets();

            //Закрытие панели во время туториала
            if (TutorialController.instance.IsActive)
            {
                // Closing at the Close step of TutorialController logs tutorial stage 7 and moves
                // that tutorial to End.
                if (TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.Close)
                {
                    MyAnalytics.Tutorial(7);
                    TutorialController.instance.SetStep(TutorialController.TutorialSteps.End);
                }

            }

            // A second tutorial, held on MyPlayer, is checked separately and advances when its
            // step is CloseInventory1.
            if (MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.CloseInventory1)
                SceneTutorial.instance.tutorialController.NextStep();
        }

        /// <summary>
        /// HideForce and Close only deactivate the object, skipping the asset unload and tutorial
        /// steps in Hide; OnDisable still runs for both.
        /// </summary>
        public void HideForce()
        {
            gameObject.SetActive(false);

        }

        //Закрытие панели
        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Opening the panel pauses the game and marks a full-screen menu as open.
            MApplication.pause = true;
            MApplication.fullMenu = true;
        }

        private void OnDisable()
        {
            // OnDisable reaches the panels through SceneOption.instance. It resets the craft type
            // selection, plays the bag-close sound, shows the toggles menu again and hides the
            // place header, so the next open starts from the toggles view.
            SceneOption.instance.panelCraft.ResetSelectType();
            MApplication.pause = false;
            MApplication.fullMenu = false;

            Resources.UnloadUnusedAssets();

            MenuSound.BagClose();
            SceneOption.instance.panelOption.TogglesMenu.gameObject.SetActive(true);
            SceneOption.instance.panelOption.PlaceHeader.Hide();
        }
        #endregion


        private void OpenCraftPlaceListener(EventOpenCraftPlace arg)
        {
            // The place is set before the tab opens, so the Craft panel is activated with that
            // place already chosen.
            SceneOption.instance.panelCraft.SetCraftPlace(arg.type);
            ShowGroup(OptionTabs.Craft);
        }

        #region To Toggle Menu
        public void OnButtonShopClick()
        {
            // ChangeToggle's Shop case does not log, so the shop page view with source MENU is
            // logged here.
            ChangeToggle((int)OptionTabs.Shop);
            MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "MENU", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        }


        public void ChangeToggleFromGame(int activeToggle)
        {
            ChangeToggle(activeToggle);

            OptionTabs tab = (OptionTabs)activeToggle;
            // Of all tabs, only Shop logs a page view on this path.
            if(tab == OptionTabs.Shop)
            {
                MyAnalytics.ShopPageView(SceneOption.instance.panelShop.selectType, "MENU", SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
            }
        }

        //Клик по иконке тулбара
        public void ChangeToggle(int activeToggle)
        {
            //Отображения и скрытие готовящихся за кранем окон
            switch (activeToggle)
            {
                // Player through Settings switch panels in place through ActiveToggle; a value
                // matching no case does nothing.
                case (int)OptionTabs.Player:
                    ActiveToggle(activeToggle);

                    MenuSound.InventoryOpen();

                    break;
                case (int)OptionTabs.Bag:
                    ActiveToggle(activeToggle);
                    MenuSound.InventoryOpen();
                    // The player tutorial advances on opening the bag at either the OpenInventory1
                    // or the GoToInventory step.
                    if (MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.OpenInventory1 || MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.GoToInventory)
                        SceneTutorial.instance.tutorialController.NextStep();
                    break;
                case (int)OptionTabs.Pet:
                    ActiveToggle(activeToggle);
                    MenuSound.PetShopOpen();

                    if (TutorialController.instance.IsActive)
                    {
                        // Opening the pet tab at the DinoInventory step logs stage 5 and moves the
                        // tutorial to Tame.
                        if (TutorialController.instance.TutorialStep == TutorialController.TutorialSteps.DinoInventory)
                        {
                            MyAnalytics.Tutorial(5);
                            TutorialController.instance.SetStep(TutorialController.TutorialSteps.Tame);
                        }

                    }


                    break;

                case (int)OptionTabs.Craft:
                    ActiveToggle(activeToggle);
                    MenuSound.CraftOpen();
                    MyAnalytics.CraftOpenPage();
                    if (MyPlayer.instance.tutorial.TutorialStep == Tutorial.TutorialSteps.OpenCraft)
                        SceneTutorial.instance.tutorialController.NextStep();

                    break;
                case (int)OptionTabs.Shop:
                    ActiveToggle(activeToggle);
                    MenuSound.ShopOpen();
                    break;
                case (int)OptionTabs.Map:
                    ActiveToggle(activeToggle);
                    MenuSound.InventoryOpen();
                    break;
                case (int)OptionTabs.Settings:
                    ActiveToggle(activeToggle);
                    MenuSound.InventoryOpen();
                    break;

                // Offers, News and Roulette do not call ActiveToggle. Each switches to the root
                // Canvas of its own panel and shows that panel in the callback, so the current tab
                // stays as it was.
                case (int)OptionTabs.Offers:
                    // Without network time the Offers tab is skipped entirely, with no sound.
                    if(MyNetworkTime.Instance.isNetworkTime == false)
                    {
                        return;
                    }
                    CanvasSwitcher.SwitchOnCanvas(SceneOffer.Instance.PanelOffer.transform.root.GetComponent<Canvas>(),
                        () => { SceneOffer.Instance.PanelOffer.Show(string.Empty); });
                    MenuSound.InventoryOpen();
                    break;

                case (int)OptionTabs.News:
                    {
                        MyAnalytics.NewsViewed();
                        CanvasSwitcher.SwitchOnCanvas(SceneNews.instance.NewsPanel.transform.root.GetComponent<Canvas>(), () => { SceneNews.instance.NewsPanel.Show(); });
                        MenuSound.InventoryOpen();
                    }
                    break;

                case (int)OptionTabs.Roulette:
                    {
                        CanvasSwitcher.SwitchOnCanvas(SceneRoulette.instance.panelRoulette.transform.root.GetComponent<Canvas>(), 
                            () => 
                            { SceneRoulette.instance.panelRoulette.Show(); });
                        MenuSound.InventoryOpen();
                        break;
                    }

            }
        }

        //Ativacia Toggle и TogglBackGraund
        void ActiveToggle(int activeToggle)
        {
            // The loop bound is GroupBack, while panelGroup may be shorter or hold nulls, hence
            // the checks. For example, activeToggle 2 with five backs hides indexes 0, 1, 3 and 4.
            for (int i = 0; i < GroupBack.Length; i++)
            {
                if (i != activeToggle)
                {
                    if(i < panelGroup.Length)
                    {
                        if (panelGroup[i] != null)
                        {
                            panelGroup[i].SetActive(false);
                        }
                    }
                    

                    if (GroupBack[i] != null)
                        GroupBack[i].SetActive(false);
                }
            }

            // The chosen index must exist and be non-null in both arrays, since these two lines
            // have no checks.
            GroupBack[activeToggle].SetActive(true);
            panelGroup[activeToggle].SetActive(true);
        }




        //Для консоли
        public void ToogleTaskClick()
        {
        }

        public void ToogleCraftClick()
        {
        }

        public void TooglePetClick()
        {
        }

        public void ToogleInventoryClick()
        {
        }



        //Консоль создания объектов
        public void SetEnable(int id)
        {
        }

        public void SetEnable(bool enable)
        {
        }

        #endregion

        public void BtnShowLeaderboardUI()
        {
            GPGSLogin.ShowLeaderboardUI();
        }
        public void BtnShowAchivmentUI()
        {
            GPGSLogin.ShowAchivmentUI();
        }

        #region DINO_BUTTON
        public Transform GetToggleTransform(int id)
        {
            // Uses the same indexing as the OptionTabs values that ChangeToggle receives.
            return GroupBack[id].transform;
        }

        #endregion
    }
}
