/*
 * Wraps Unity IAP. Init registers every real-money shop template and offer, and every
 * subscription, as a store product, then starts UnityPurchasing. OnInitialized stores the
 * controller, and only after that can prices be read and Buy start a purchase. The store then
 * calls ProcessPurchase, which looks up the paid id first among shop templates, then among offers,
 * and grants the goods. The instance getter creates the singleton on first use and starts Init.
 */
using Survival.Incendent;
using Survival.Interface.Game.Offer;
using Survival.Save;
using UnityEngine;
using UnityEngine.Purchasing;

// Покупки за реальные деньги через Unity IAP. Товар магазина (currency REAL) и оффер продаются под своим именем.
// Покупка выдаётся только когда магазин платформы сообщил об оплате (ProcessPurchase).
public class MyIAP : IStoreListener
{
    private static MyIAP _instance;

    private IStoreController _controller;
    /// <summary>
    /// This is set on the first Init call and never reset, so later calls return without
    /// registering products again.
    /// </summary>
    private bool _initStarted;

    public static MyIAP instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MyIAP();
                _instance.Init();
            }
            return _instance;
        }
    }

    public void Init()
    {
        if (_initStarted)
        {
            return;
        }
        _initStarted = true;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ShopTemplate template in ParseObjects.instance.shop.Templates)
        {
            if (template.currency == Currency.REAL)
            {
                // SPECIAL items are one-time purchases (NonConsumable), and all other real-money
                // items are Consumable.
                builder.AddProduct(template.name, template.type == ShopItemType.SPECIAL ? ProductType.NonConsumable : ProductType.Consumable);
            }
        }
        OffersCollections offers = ParseObjects.instance.Offers;
        foreach (TimedOffer offer in offers.CommonDateOffers)
        {
            AddOffer(builder, offer);
        }
        foreach (IndividualOffersCollection group in offers.AutoOfferLists)
        {
            foreach (AutoOffer offer in group.IndividualAutoOffers)
            {
                AddOffer(builder, offer);
            }
        }
        foreach (Subscription subscription in offers.Subscriptions)
        {
            builder.AddProduct(subscription.Name, ProductType.Subscription);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    private static void AddOffer(ConfigurationBuilder builder, Offer offer)
    {
        if (offer.Currency == Currency.REAL)
        {
            // OneBuy offers are NonConsumable, and the others can be bought repeatedly.
            builder.AddProduct(offer.Name, offer.OneBuy ? ProductType.NonConsumable : ProductType.Consumable);
        }
    }

    private Product GetProduct(string productId)
    {
        // Returns null until OnInitialized has stored the controller.
        return _controller == null ? null : _controller.products.WithID(productId);
    }

    public bool GetProductIsInit(string productId)
    {
        Product product = GetProduct(productId);
        // True only after initialization, and only when the store marks the product as
        // purchasable.
        return product != null && product.availableToPurchase;
    }

    public string GetLocalizedPriceString(string productId)
    {
        Product product = GetProduct(productId);
        // Returns an empty string while no product is found, for example before initialization.
        return product == null ? string.Empty : product.metadata.localizedPriceString;
    }

    public void Buy(string productId)
    {
        // For an unavailable product, the player sees a message and nothing is sent to the store.
        if (!GetProductIsInit(productId))
        {
            MyDebug.Log("MyIAP: product " + productId + " is not available");
            WorldEvents.SystemMsg(Localization.GetText("#ShopNotWork"));
            return;
        }
        MyAnalytics.SelectInapp(productId);
        _controller.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        MyDebug.Log("MyIAP initialized: " + controller.products.all.Length + " products");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        MyDebug.Log("MyIAP init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.definition.id;
        ShopTemplate template = ParseObjects.instance.shop.GetTemplate(productId);
        // OfferChecker may not exist yet, and then only shop templates can match.
        Offer offer = OfferChecker.Instance != null ? OfferChecker.Instance.GetOffer(productId) : null;
        // A shop template wins when an id matches both. A template whose currency is not REAL
        // falls through to the offer lookup.
        if (template != null && template.currency == Currency.REAL)
        {
            GiveShopTemplate(template);
        }
        else if (offer != null)
        {
            GiveOffer(offer);
        }
        else
        {
            MyDebug.Log("MyIAP: paid product " + productId + " is unknown");
            // Unknown ids are still reported Complete so the store finishes the transaction, but
            // no goods, analytics or events follow.
            return PurchaseProcessingResult.Complete;
        }
        MyAnalytics.BuyInapp(productId);
        MyAnalytics.DtDPurchase(e.purchasedProduct);
        WorldEvents.BuyItemEnd();
        // Complete tells the store the purchase is handled, and the goods have already been
        // granted above.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // product may be null, in which case an empty id is logged and shown in analytics.
        string productId = product == null ? string.Empty : product.definition.id;
        MyDebug.Log("MyIAP: purchase of " + productId + " failed: " + reason);
        MyAnalytics.PurchaseError("Inapp", productId + " " + reason);
        WorldEvents.SystemMsg(Localization.GetText("#PurchaseFailed"));
    }

    private static void GiveShopTemplate(ShopTemplate template)
    {
        SavePurchases.AddPurchase(template);
        GiveSpecial(template.isNoAds, template.isEggMap);
        // The reward panel shows the template returned by the bonus check, which may differ from
        // the one bought.
        ShopTemplate bonusTemplate = EssencesBonusManager.Instance.CheckForBonus(template);
        RewardPanel.Instance.Show(bonusTemplate.items, bonusTemplate.money, bonusTemplate.pet, Currency.REAL, new ActionEntityWhereFromShop());
    }

    private static void GiveOffer(Offer offer)
    {
        ShopTemplateActionsItems[] items;
        ShopTemplateActionsMoney[] moneys;
        ShopTemplateActionsPet[] pets;
        OfferChecker checker = OfferChecker.Instance;
        checker.GetGoodsCollections(offer, out items, out moneys, out pets);
        GiveSpecial(offer.IsNoAds, false);
        MyAnalytics.OfferStatistic(Currency.REAL.ToString(), offer.Name);
        RewardPanel.Instance.Show(items, moneys, pets, Currency.REAL, new ActionEntityWhereFromOffer { Name = offer.Name });
        checker.CheckBuyOffer(offer);
    }

    // особые покупки: отключение рекламы и карта яйца
    private static void GiveSpecial(bool noAds, bool eggMap)
    {
        // These flags are only set here, never cleared, so a later purchase without no-ads keeps
        // an earlier no-ads.
        if (noAds)
        {
            Balance.noAds = true;
        }
        if (eggMap)
        {
            Balance.eggMap = true;
        }
    }
}
