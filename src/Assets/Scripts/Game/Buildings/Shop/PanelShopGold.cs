using UnityEngine;

namespace Survival.Interface.Game.Shop
{
    // Страницы товаров магазина; покупка за реальные деньги идёт через MyIAP
    public class PanelShopGold : MonoBehaviour
    {
        public ShopPageScroller PageScroller;

        public void Init()
        {
            ShopItemType type = SceneOption.instance.panelShop.selectType;
            PageScroller.SetItems(ParseObjects.instance.shop.GetTemplatesType(type), type);
            // биллинг запрашивает товары заранее, чтобы цены были к открытию магазина
            MyIAP.instance.Init();
        }

        public void BuyItem(ShopTemplate template)
        {
            SceneOption.instance.panelShop.SelectedShopTemplate = template;
            MyIAP.instance.Buy(template.name);
        }
    }
}
