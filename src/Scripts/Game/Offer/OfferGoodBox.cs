/*
 * A tile that shows one good of an offer. SetBox takes item i from a list of shop actions and
 * decides whether the amount badge shows. It then writes the icon key and amount into reactive
 * properties. Start binds those properties to the Image, the Text and the badge object. Because a
 * UniRx ReactiveProperty sends its current value on subscribe, values set before Start still
 * appear. Start also makes every child button open the reward info popup with the current icon key
 * and amount.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
    using Offer = global::Offer;
    public class OfferGoodBox : MonoBehaviour
    {
        public Image GoodImage;
        public Text GoodAmount;
        public GameObject GoodAmountTableGameObject;
        public StringReactiveProperty ImagePath = new StringReactiveProperty();
        public IntReactiveProperty Amount = new IntReactiveProperty();
        public BoolReactiveProperty AmountBoxVisible = new BoolReactiveProperty();

        /// <summary>
        /// Matches by name only. It returns true as soon as any element of actArr has the same name
        /// as shopAct.
        /// </summary>
        bool CheckSimpleReward<T>(T[] actArr, T shopAct) where T:ShopTemplateAction
        {
            var actCheck = actArr.AsEnumerable().Where(q => q.name == shopAct.name);
            if(actCheck.Any())
            {
                return true;
            }
            return false;

        }

        public void SetBox(Offer selectedOffer, System.Collections.Generic.List<ShopTemplateAction> offerGoods, int i)
        {
            gameObject.SetActive(true);

            ShopTemplateActionsItems shopTemplateActionsItems;
            ShopTemplateActionsMoney shopTemplateActionsMoney;
            ShopTemplateActionsPet shopTemplateActionsPet;
            // The badge is hidden when the good matches, by name, a simple reward of its own kind.
            // Kinds are tried in the order pet, money, items. A good that matches none of them
            // shows the badge.
            if (CastHelper.Cast(offerGoods[i], out shopTemplateActionsPet)
                    && CheckSimpleReward(selectedOffer.SimpleRewards.Pet, shopTemplateActionsPet)
                )
            {
                AmountBoxVisible.Value = false;
            }else if(CastHelper.Cast(offerGoods[i], out shopTemplateActionsMoney)
                    && CheckSimpleReward(selectedOffer.SimpleRewards.Money, shopTemplateActionsMoney)
                )
            {
                AmountBoxVisible.Value = false;
            }else if(CastHelper.Cast(offerGoods[i], out shopTemplateActionsItems)
                && CheckSimpleReward(selectedOffer.SimpleRewards.Items, shopTemplateActionsItems))
            {
                AmountBoxVisible.Value = false;
            }
            else
            {
                AmountBoxVisible.Value = true;
            }

            // Money uses the name of its currency value as the icon key, while items and pets use
            // their own name. If no cast succeeds, ImagePath keeps the value from the previous
            // SetBox.
            if (CastHelper.Cast(offerGoods[i], out shopTemplateActionsMoney))
            {
                ImagePath.Value = shopTemplateActionsMoney.currency.ToString();
            }
            else if (CastHelper.Cast(offerGoods[i], out shopTemplateActionsItems))
            {
                ImagePath.Value = shopTemplateActionsItems.name;
            }
            else if (CastHelper.Cast(offerGoods[i], out shopTemplateActionsPet))
            {
                ImagePath.Value = shopTemplateActionsPet.name;
            }

            // A pet always counts as one. If none of the three types match, Amount keeps its old
            // value.
            if (offerGoods[i] is ShopTemplateActionsPet)
            { //сраный if и случае если наследование
                Amount.Value = 1;
            }
            else if (offerGoods[i] is ShopTemplateActionsItems)
            {
                var act = (ShopTemplateActionsItems)offerGoods[i];
                Amount.Value = act.amount;
            }
            else if (offerGoods[i] is ShopTemplateActionsMoney)
            {
                var act = (ShopTemplateActionsMoney)offerGoods[i];
                Amount.Value = act.amount;
            }
        }

        // Use this for initialization
        void Start()
        {
            // An Amount of 5 is shown as "x5".
            Amount.SubscribeToText(GoodAmount, x => "x" + x.ToString());
            // The key is looked up under the icon folder, so "Gold" loads "icon/Gold".
            ImagePath.Subscribe(x => GoodImage.sprite = MyLoad.sprite("icon/" + x, false));
            AmountBoxVisible.Subscribe(x => {
                GoodAmountTableGameObject.SetActive(x);
            });
            // This takes every Button under this object, nested ones included, and each of them
            // opens the same info popup.
            var buttons = GetComponentsInChildren<Button>();
            foreach (var button in buttons)
            {
                button.onClick.AddListener(() => ClickInfo());
            }
        }

        public void ClickInfo()
        {
            // Passes the values currently shown, not the original shop action.
            SceneOffer.Instance.RewardItemInfo.Show(ImagePath.Value, Amount.Value);
        }
    }
}
