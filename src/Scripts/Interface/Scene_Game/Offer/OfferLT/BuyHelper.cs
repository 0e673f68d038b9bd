/*
 * Grants a purchase: items go to the inventory, currency to the balance and pets to the
 * collection. Each item and currency grant is also recorded as an AtomicGet action with the
 * player's position and network time. A final OfferBuy world event is raised whatever was granted,
 * even when all the lists are empty or null.
 */
using System;
using Survival.Incendent;
using UnityEngine;

namespace Survival.Interface.Game.Offer
{
    // Выдача купленного (магазин, офферы, рулетка, сундук): предметы в инвентарь, валюта на баланс, питомцы в коллекцию
    public static class BuyHelper
    {
        public static void Buy(ShopTemplateActionsItems[] items, ShopTemplateActionsMoney[] moneys, ShopTemplateActionsPet[] pets, Currency currency, ActionEntityWhereFrom from)
        {
            // Source label for the inventory and analytics: the type name of from with the prefix
            // removed, so a type named ActionEntityWhereFromShop gives Shop. When from is null,
            // the currency name is used instead.
            string place = from != null ? from.GetType().Name.Replace("ActionEntityWhereFrom", string.Empty) : currency.ToString();

            if (items != null && items.Length > 0)
            {
                MyPlayer.instance.AddItem(items, place);
                foreach (ShopTemplateActionsItems item in items)
                {
                    ActionEntityWhatItem what = new ActionEntityWhatItem { Name = item.name, Amount = item.amount };
                    // Subtype stays unset when the item has no itemInfo.
                    if (item.itemInfo != null)
                    {
                        what.Subtype = item.itemInfo.type;
                    }
                    LogGet(what, from);
                }
            }

            if (moneys != null && moneys.Length > 0)
            {
                foreach (ShopTemplateActionsMoney money in moneys)
                {
                    Balance.Add(money.currency, money.amount);
                    LogGet(new ActionEntityWhatCurrency { Name = money.currency.ToString(), Subtype = money.currency, Amount = money.amount }, from);
                }
                // Analytics receives the whole currency list once, after every amount has been
                // added.
                MyAnalytics.AddCurrency(moneys, place);
            }

            if (pets != null && pets.Length > 0)
            {
                MyPlayer.instance.petCollection.Buy(pets);
                // Pets are not logged as actions; only this world event follows.
                WorldEvents.TameNewPet();
            }

            // покупка выдана: AutoSave сохраняет инвентарь
            WorldEvents.OfferBuy();
        }

        private static void LogGet(ActionEntityWhat what, ActionEntityWhereFrom from)
        {
            Vector3 position = SceneIsland.instance != null && SceneIsland.instance.player != null ? SceneIsland.instance.player.position : Vector3.zero;
            AtomicActionChecker.AddAction(new AtomicGet
            {
                Position = new Coordinate { X = position.x, Z = position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = what,
                From = from
            });
        }
    }
}
