/*
 * Roulette panel that shows one slot at a time, with left and right buttons stepping through the
 * slots. It sets the menu flags on open, and on close it clears them along with the roulette data.
 * BtnOpenShop closes the roulette and opens the shop tab for the currency the player lacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Roulette
{
    public class PanelRoulette : MonoBehaviour
    {
        const int FIRST_PUSH = 2 * 60 * 60; //2H

        public Button bntLeft;
        public Button bntRight;
        public GameObject[] slots;
        public GameObject[] btns;
        private int selectItem;


        public void Show()
        {
            MyPlayer.instance.inMenu = true;
            MApplication.fullMenu = true;
            gameObject.SetActive(true);

            SetBtnActive(true);
            UpdateBtn();
            UpdateSlots();
        }

        public void Show(int select)
        {
            selectItem = select;
            // selectItem is stored on this instance first; the canvas callback then opens
            // SceneRoulette.instance.panelRoulette.
            CanvasSwitcher.SwitchOnCanvas(SceneRoulette.instance.panelRoulette.transform.root.GetComponent<Canvas>(), () =>
            {
                SceneRoulette.instance.panelRoulette.Show();
            });
        }

        public void Hide()
        {
            ParseObjects.instance.ClearRoulette();

            MyPlayer.instance.inMenu = false;
            MApplication.fullMenu = false;
            gameObject.SetActive(false);

            CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
        }

        public void BtnOpenShop(Currency currency)
        {
            Hide();
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);
            // Any currency other than GOLD opens the sapphire page.
            if (currency == Currency.GOLD)
            {
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
            }
            else
            {
                SceneOption.instance.panelShop.SetSelectType(ShopItemType.SAPPHIRE);
            }

            MyAnalytics.ShopPageView(
                SceneOption.instance.panelShop.selectType,
                "NEED_MONEY",
                SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString()
            );
        }

        public void BtnClickLeft()
        {
            // No clamping here: UpdateBtn disables the buttons at the ends, which keeps the index
            // in range.
            selectItem--;
            UpdateBtn();
            UpdateSlots();
        }

        public void BtnClickRight()
        {
            selectItem++;
            UpdateBtn();
            UpdateSlots();
        }

        void UpdateBtn()
        {
            // With three slots, index 0 disables left and index 2 disables right.
            bntLeft.interactable = selectItem != 0;
            bntRight.interactable = selectItem != slots.Length - 1;
        }

        void UpdateSlots()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Only the selected slot is active; an index outside the array leaves all slots
                // hidden.
                slots[i].SetActive(i == selectItem);
            }
        }

        public void SetBtnActive(bool value)
        {
            foreach (var item in btns)
            {
                item.SetActive(value);
            }
        }
    }
}
