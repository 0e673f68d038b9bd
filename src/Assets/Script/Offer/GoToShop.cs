/*
 * Shows a prompt saying the player lacks gold or sapphire and remembers which currency triggered
 * it. On confirm, it opens the options shop tab with that currency preselected, hides itself and
 * the offer panel, and logs a shop page view. PanelShow has to run before SwitchToShop, because
 * that is where the currency is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Operativ;

namespace Survival.Interface.Game.Offer
{
    public class GoToShop : MonoBehaviour
    {
        public Text MsgText;
        public GameObject PanelOffer;
        private Currency _currentCurr;

        public void PanelShow(Currency curr)
        {
            _currentCurr = curr;
            // For any other currency the message keeps its previous text, but the panel still
            // opens.
            switch (curr)
            {
                case Currency.GOLD:
                    MsgText.text = Localization.GetText("#NotEnoughGold");
                    break;
                case Currency.SAPPHIRE:
                    MsgText.text = Localization.GetText("#NotEnoughSapphire");
                    break;
            }
            gameObject.SetActive(true);
        }

        public void SwitchToShop()
        {
            // For any other currency the shop keeps whatever type it already had selected.
            switch (_currentCurr)
            {
                case Currency.GOLD:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.GOLD);
                    break;
                case Currency.SAPPHIRE:
                    SceneOption.instance.panelShop.SetSelectType(ShopItemType.SAPPHIRE);
                    break;
            }
            PanelOffer.SetActive(false);
            this.gameObject.SetActive(false);
            SceneOption.instance.panelOption.ShowGroup(OptionTabs.Shop);

            // This reads selectType after the switch above, so the logged page is the one just
            // chosen.
            MyAnalytics.ShopPageView(
                  SceneOption.instance.panelShop.selectType
                , "OTHER_TAB"
                , SceneOption.instance.panelShop.shopGold.PageScroller._itemType.ToString());
        }

        public void PanelHide()
        {
            gameObject.SetActive(false);
            // This forces a layout rebuild so the canvas reflects the hidden panel in this frame.
            Canvas.ForceUpdateCanvases();
        }
    }
}
