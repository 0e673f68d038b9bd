/*
 * Forwards gameplay, shop, ad and purchase events from static helpers to two analytics back ends:
 * DevToDev custom events with named parameters, and AppMetrica events built by the LogEvent
 * overloads. Most public methods send to one or both. They pick an event name from an enum value
 * or currency and pass ids, places and counts through unchanged. LogEvent nests its string
 * arguments into dictionaries, one level per argument after the category. Two static fields keep
 * state across calls: the last world cell seen by PlayerMove and a running spin total for the
 * roulette, while StartSession keeps a session counter in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Linq;

using Survival.Save;

public class MyAnalytics
{
	/// <summary>
	/// Cell id from the previous PlayerMove call; -1 means no cell has been recorded yet, so the
	/// next call only seeds it and sends nothing.
	/// </summary>
	private static int fromID = -1;
	/// <summary>
	/// Running sum of the count arguments of every SpinRoulette call in this process; it starts at
	/// 0 and nothing in this class resets it.
	/// </summary>
	static int RouletteGoldTry;





	public MyAnalytics()
	{}

	/// <summary>
	/// Enables Firebase, then numbers the launch. The very first launch stores 0 and sends
	/// LAUNCH_FIRST_TIME, and each later launch stores the previous value plus one (a stored 4
	/// becomes 5). That number is then sent with LAUNCH_SESSION_START.
	/// </summary>
	public static void StartSession()
	{
		FirebaseAnalytics.Init();
		FirebaseAnalytics.SetEnabled(true);

		int launchSesssion = 0;

		if (PlayerPrefs.HasKey("SESSION_NUMBER"))
		{
			launchSesssion = PlayerPrefs.GetInt("SESSION_NUMBER") + 1;
		}
		else
		{
			DevToDev.Analytics.CustomEvent("LAUNCH_FIRST_TIME");
		}
		// Written on every call, including the first, so HasKey is true from the second launch on.
		PlayerPrefs.SetInt("SESSION_NUMBER", launchSesssion);

		DevToDevAnalytics.CustomEvent("LAUNCH_SESSION_START", new DevToDevParam("session", launchSesssion));
	}
	public static void EndSession()
	{

	}

	public static void Tutorial(int step)
	{
		LogEvent("Tutorial", "V1", "Step_" + step);

		DevToDev.Analytics.Tutorial(step);
	}

	/// <summary>
	/// Sends one DevToDev event per GOLD or SAPPHIRE entry, named CURRENCY_SOFT_GAINED or
	/// CURRENCY_HARD_GAINED. Entries in any other currency are skipped, and a null or empty list
	/// sends nothing.
	/// </summary>
	public static void AddCurrency(List<ShopTemplateActionsMoney> moneys, string eventPlace)
	{
		if (moneys == null || moneys.Count <= 0) return;
		foreach (ShopTemplateActionsMoney money in moneys)    {
			string devToDev = "CURRENCY";
			if (money.currency == Currency.GOLD){
				devToDev += "_SOFT_GAINED";
			}else if (money.currency == Currency.SAPPHIRE) {
				devToDev += "_HARD_GAINED";
			}else {
				continue;
			}
			DevToDevAnalytics.CustomEvent(devToDev, new DevToDevParam("count", money.amount), new DevToDevParam("place", eventPlace));
		}
	}
	/// <summary>
	/// Array form of the method above, with the same per-entry rules.
	/// </summary>
	public static void AddCurrency(ShopTemplateActionsMoney[] moneys, string eventPlace)
	{
		if (moneys == null || moneys.Length <= 0) return;
		foreach (ShopTemplateActionsMoney money in moneys){
			string devToDev = "CURRENCY";
			if (money.currency == Currency.GOLD){
				devToDev += "_SOFT_GAINED";
			}else if (money.currency == Currency.SAPPHIRE) {
				devToDev += "_HARD_GAINED";
			}else {
				continue;
			}
			DevToDevAnalytics.CustomEvent(devToDev, new DevToDevParam("count", money.amount), new DevToDevParam("place", eventPlace));
		}
	}
	/// <summary>
	/// Uses the same currency-to-suffix rule as AddCurrency but with the _RECIEVED suffixes, and
	/// other currencies return without sending. The item parameter is added only when item differs
	/// from the empty string, so the default call sends just count and place.
	/// </summary>
	public static void SpendCurrency(Currency currency, int count, string eventPlace, string item = "")
	{
		string devToDev = "CURRENCY";
		if (currency == Currency.GOLD)
		{
			devToDev += "_SOFT_RECIEVED";
		}
		else if (currency == Currency.SAPPHIRE)
		{
			devToDev += "_HARD_RECIEVED";
		}
		else
		{
			return;
		}

		if(item != string.Empty)
			DevToDevAnalytics.CustomEvent(devToDev, new DevToDevParam("item", item), new DevToDevParam("count", count), new DevToDevParam("place", eventPlace));
		else
			DevToDevAnalytics.CustomEvent(devToDev, new DevToDevParam("count", count), new DevToDevParam("place", eventPlace));
	}

	public static void SelectInapp(string name)
	{
		LogEvent("Shop and bank", "Bank", "Select", name);

		DevToDevAnalytics.CustomEvent("BANK_PACK_SELECT", new DevToDevParam("id", name));
	}
	public static void BuyInapp(string name)
	{
		LogEvent("Shop and bank", "Bank", "Buy", name);

		DevToDevAnalytics.CustomEvent("BANK_PACK_BUY", new DevToDevParam("id", name));
	}
	/// <summary>
	/// GOLD and SAPPHIRE share the bank exit event; any other ShopItemType value reaches only the
	/// AppMetrica call above.
	/// </summary>
	public static void ShopExit(ShopItemType place)
	{
		LogEvent("Shop and bank", "Shop_Exit", place.ToString());

		switch (place)
		{
			case ShopItemType.GOLD:
			case ShopItemType.SAPPHIRE:
				DevToDevAnalytics.CustomEvent("BANK_PAGE_EXIT");
				break;
			case ShopItemType.ITEM:
				DevToDevAnalytics.CustomEvent("SHOP_PAGE_EXIT");
				break;
			case ShopItemType.SPECIAL:
				DevToDevAnalytics.CustomEvent("OFFER_PAGE_EXIT");
				break;
		}
	}
	/// <summary>
	/// AppMetrica receives the unlocalized display name while DevToDev receives the template's name
	/// property, so the two back ends are given different properties as the id.
	/// </summary>
	public static void ResourceView(ShopTemplate template)
	{
		if (template == null)return;

		LogEvent("Shop and bank", "Shop", "View", template.GetNameNotLocalization());
		DevToDevAnalytics.CustomEvent("SHOP_PACK_VIEW", new DevToDevParam("id", template.name));
	}
	public static void ResourceSelect(ShopTemplate template)
	{
		if (template == null)return;

		LogEvent("Shop and bank", "Shop", "Select", template.GetNameNotLocalization());
		DevToDevAnalytics.CustomEvent("SHOP_PACK_SELECT", new DevToDevParam("id", template.name));
	}
	public static void ResourceBuy(ShopTemplate template, string place)
	{
		if (template == null)return;

		// The five-argument LogEvent nests this as Shop, then Buy, then the name mapped to place,
		// all under the Shop and bank category.
		LogEvent("Shop and bank", "Shop", "Buy", template.GetNameNotLocalization(), place);
		DevToDevAnalytics.CustomEvent("SHOP_PACK_BUY", new DevToDevParam("id", template.name));
	}

	public static void SelectOffer(string name)
	{
		LogEvent("Shop and bank", "Offer", "Select", name);
		DevToDevAnalytics.CustomEvent("OFFER_PACK_SELECT", new DevToDevParam("id", name));
	}

	/// <summary>
	/// The AppMetrica side goes through Purchase, so an offer buy is filed under the Purchases
	/// category with Offer as the action.
	/// </summary>
	public static void BuyOffer(string name)
	{
		Purchase("Offer", name);

		DevToDevAnalytics.CustomEvent("OFFER_PACK_BUY", new DevToDevParam("id", name));
	}

	/// <summary>
	/// Reports moves between world cells. For cell ids 3, 3, 5 over three calls, the first seeds
	/// fromID, the second matches it and sends nothing, and the third sends from Region_3 to
	/// Region_5 and stores 5.
	/// </summary>
	public static void PlayerMove(Vector3 playerPosition)
	{

		var cellID = -1;

		// Dereferences WorldRooms.instance here and SceneIsland.instance below, so both must exist
		// when this runs.
		cellID = WorldRooms.instance.PositionCellId(playerPosition);

		if (fromID == -1)
		{
			fromID = cellID;
			return;
		}

		if (fromID != cellID)
		{
			DevToDevAnalytics.CustomEvent("WORLD_LOCATION_ENTER", new DevToDevParam("from", SceneIsland.instance.Region + "_" + fromID), new DevToDevParam("to", SceneIsland.instance.Region + "_" + cellID));
			fromID = cellID;
		}
	}

	public static void PlayerDie(Vector3 playerPosition, string place)
	{
		var cellID = WorldRooms.instance.PositionCellId(playerPosition);
		DevToDevAnalytics.CustomEvent("WORLD_LOCATION_DEATH", new DevToDevParam("in", SceneIsland.instance.Region + "_" + cellID), new DevToDevParam("cause", place));
	}

	/// <summary>
	/// Only GOLD and SAPPHIRE pages send the type parameter. Unmatched page types send no DevToDev
	/// event, while the AppMetrica transition event below is sent for every page type.
	/// </summary>
	public static void ShopPageView(ShopItemType shopPage, string place, string type = "")
	{
		var eventName = string.Empty;

		switch (shopPage)
		{
			case ShopItemType.GOLD:
			case ShopItemType.SAPPHIRE:
				eventName = "BANK_PAGE_VIEW";
				DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("from", place), new DevToDevParam("type", type));
				break;
			case ShopItemType.ITEM:
				eventName = "SHOP_PAGE_VIEW";
				DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("from", place));
				break;
			case ShopItemType.SPECIAL:
				eventName = "OFFER_PAGE_VIEW";
				DevToDevAnalytics.CustomEvent(eventName, new DevToDevParam("from", place));
				break;
			default:
				break;
		}

		// place plus _Transition becomes the parameter key, with an empty string as its value.
		LogEvent("Shop and bank", place + "_Transition", string.Empty);
	}

	public static void DinoCollected(string name)
	{
		DevToDevAnalytics.CustomEvent("DINO_EGG_COLLECTED", new DevToDevParam("id", name));
	}
	public static void DinoTame(string name)
	{
		LogEvent("Dinosaurs", "Tame", name);

		DevToDevAnalytics.CustomEvent("DINO_TAME", new DevToDevParam("id", name));
	}
	public static void DinoDied(string name)
	{
		LogEvent("Dinosaurs", "Died", name);

		DevToDevAnalytics.CustomEvent("DINO_DIED", new DevToDevParam("id", name));
	}
	public static void DinoResurrect(string name)
	{
		LogEvent("Dinosaurs", "Resurrect", name);

		DevToDevAnalytics.CustomEvent("DINO_RESSURRECTED", new DevToDevParam("id", name));
	}


	public static void AddItem(string name, string place)
	{
		DevToDevAnalytics.CustomEvent("ITEM_COLLECTED", new DevToDevParam("place", place), new DevToDevParam("id", name));
	}
	public static void EquipItem(string name)
	{
		DevToDevAnalytics.CustomEvent("ITEM_EQUIPED", new DevToDevParam("id", name));
	}
	public static void BrokeItem(string name)
	{
		DevToDevAnalytics.CustomEvent("ITEM_BROKEN", new DevToDevParam("id", name));
	}
	public static void ThrowItem(string name)
	{
		DevToDevAnalytics.CustomEvent("ITEM_THROWED", new DevToDevParam("id", name));
	}

	public static void CraftOpenPage()
	{
		DevToDevAnalytics.CustomEvent("CRAFT_PAGE_OPEN");
	}
	public static void CraftRecipeViewed(string name)
	{
		DevToDevAnalytics.CustomEvent("CRAFT_RECIPE_VIEWED", new DevToDevParam("id", name));
	}
	public static void CraftRecipeCraft(string name)
	{
		DevToDevAnalytics.CustomEvent("CRAFT_RECIPE_CRAFT", new DevToDevParam("id", name));
	}


	public static void SpinRoulette(Currency currency, int cost, int count)
	{
		// Any currency other than GOLD is reported as crystal.
		var key = currency == Currency.GOLD ? "ROULETTE_GOLD_SPIN" : "ROULETTE_CRYSTAL_SPIN";

		// The try parameter is this cumulative total rather than the count of this call: spins of
		// 1 and then 10 report 1 and then 11.
		RouletteGoldTry += count;

		DevToDevAnalytics.CustomEvent(key, new DevToDevParam("cost", cost), new DevToDevParam("try", RouletteGoldTry));

		LogEvent("Roulette", key, "Spin", count.ToString());
	}
	/// <summary>
	/// Sends one AppMetrica and one DevToDev event per dropped item and per dropped money entry.
	/// The id is the name or currency, an underscore, then the amount, e.g. GOLD_100.
	/// </summary>
	public static void RouletteAwards(Currency currency, RouletteAwards crash)
	{
		var key = (currency == Currency.GOLD) ? "ROULETTE_GOLD_DROP" : "ROULETTE_CRYSTAL_DROP";

		foreach (var item in crash.items)
		{
			LogEvent("Roulette Drop", key, item.name, item.amount.ToString());

			DevToDevAnalytics.CustomEvent(key, new DevToDevParam("id", item.name + "_" + item.amount));
		}
		foreach (var item in crash.moneys)
		{
			LogEvent("Roulette Drop", key, item.currency.ToString(), item.amount.ToString());

			DevToDevAnalytics.CustomEvent(key, new DevToDevParam("id", item.currency.ToString() + "_" + item.amount));
		}
	}

	public static void NewsViewed()
	{
		DevToDevAnalytics.CustomEvent("NEWS_VIEWED");
	}
	public static void SaveAndExit()
	{
		DevToDevAnalytics.CustomEvent("SAVE_AND_EXIT");
	}
	public static void RateUsViewed()
	{
		DevToDevAnalytics.CustomEvent("RATE_US_PAGE_VIEWED");
	}
	public static void RateUs(int star)
	{
		DevToDevAnalytics.CustomEvent("RATE_US_PAGE_RATED", new DevToDevParam("rate", star));

		LogEvent("Rate Us", "Star " + star, star.ToString());
	}
	public static void RateUsClosed()
	{
		DevToDevAnalytics.CustomEvent("RATE_US_PAGE_CLOSED");
	}
	public static void DailyGift(int day)
	{
		// сбор подарка (day - который день подарка открыт)
		DevToDevAnalytics.CustomEvent("DAILYGIFT_PAGE_GAINED", new DevToDevParam("day", day));
	}

	public static void ViewShowAds(string eventCategory, string type)
	{
		DevToDevAnalytics.CustomEvent("ADS_VIEWED", new DevToDevParam("type", type));
		LogEvent("ADS", eventCategory, type);
	}
	public static void RewardShowAds(string type)
	{
		DevToDevAnalytics.CustomEvent("ADS_REWARDED", new DevToDevParam("type", type));
	}
	public static void ErrorAds(string type)
	{
		DevToDevAnalytics.CustomEvent("ADS_ERROR", new DevToDevParam("type", type));
	}

	public static void ServerPaymentResult(NORBENIA.IAP.Validate.PaymentRequest paymentResult, string receipt)
	{
		// The receipt parameter given to DevToDev is the empty string; the receipt text reaches
		// only AppMetrica, as the label below.
		DevToDevAnalytics.CustomEvent("PaymentResult", new DevToDevParam("server", paymentResult.paymentResult.ToString()), new DevToDevParam("receipt", string.Empty));

		LogEvent("PaymentResult", paymentResult.serverRequest, receipt);
	}

	/// <summary>
	/// Reports a store purchase to DevToDev as a real payment, using the transaction id, the
	/// localized price cast from decimal to float, the localized title and the ISO currency code.
	/// </summary>
	public static void DtDPurchase(Product purchasedProduct)
    {
		DevToDev.Analytics.RealPayment(purchasedProduct.transactionID, (float)purchasedProduct.metadata.localizedPrice, purchasedProduct.metadata.localizedTitle, purchasedProduct.metadata.isoCurrencyCode);
	}

	public static void LaunchApp()
	{
		// Only clears a Balance flag; no analytics event is sent.
		Balance.noAdsTestAB = false;
	}

	/// <summary>
	/// One-shot: the MyGameManager flag is cleared before logging, so a call sends First_play Begin
	/// only while that flag is true, and later calls return early.
	/// </summary>
	public static void FirstLaunchBegin()
	{
		if (!MyGameManager.firstLaunchBegin) return;
		MyGameManager.firstLaunchBegin = false;
		LogEvent("Retention", "First_play", "Begin");
	}

	/// <summary>
	/// Same one-shot pattern as FirstLaunchBegin, for the Complete event.
	/// </summary>
	public static void FirstLaunchComplete()
	{
		if (!MyGameManager.firstLaunchComplete) return;
		MyGameManager.firstLaunchComplete = false;
		LogEvent("Retention", "First_play", "Complete");
	}

	public static void SetDifficult(Difficult diff)
	{
		LogEvent("Game", "Difficult", diff.ToString());
	}

	public static void PlayerEnter(ABTestVersion abCategory)
	{
		if(abCategory == ABTestVersion.B)
		{
			LogEvent("Shop and bank", "ABTest", "Player_B_Enter");
		}
		else
		{
			LogEvent("Shop and bank", "ABTest", "Player_A_Enter ");
		}
	}

	public static void ViewPage(string type, string page)
	{
		LogEvent("Shop and bank", "Bank", "View", type + page);
	}

	public static void StartGameOffer()
	{
		LogEvent("Shop and bank", "StartGame_Offer_Transition", string.Empty);
	}

	public static void BtnOfferNoAds()
	{
		LogEvent("Shop and bank", "Bank", string.Empty);
	}

	public static void Purchase(string eventCategory, string receipt)
	{
		LogEvent("Purchases", eventCategory, receipt);
	}
	public static void Purchase(string eventCategory, string eventAction, string eventLabel)
	{
		LogEvent("Purchases", eventCategory, eventAction, eventLabel);
	}

	public static void QuestStart(string questName)
	{
		LogEvent("Quest", "Start", questName);
	}

	public static void QuestComplete(string questName)
	{
		LogEvent("Quest", "Complete", questName);
	}

	public static void PurchaseError(string eventCategory, string receipt)
	{
		LogEvent("Purchase Error", eventCategory, receipt);
	}

	/// <summary>
	/// An empty shopCategory drops one nesting level, so itemName becomes the value of adsCategory
	/// instead of sitting under shopCategory.
	/// </summary>
	public static void ShopAds(string adsCategory, string shopCategory, string itemName)
	{
		if (shopCategory == string.Empty)
		{
			LogEvent("Shop and bank", adsCategory, itemName);
		}
		else
		{
			LogEvent("Shop and bank", adsCategory, shopCategory, itemName);
		}
	}

	public static void OfferStatistic(string eventCategory, string eventLabel)
	{
		LogEvent("Offer", eventCategory, eventLabel);
	}

	public static void PushOpen(string name)
	{
		LogEvent("Push", "Open", name);
	}


	/// <summary>
	/// One-level AppMetrica event: the category is the event name and the parameters map action to
	/// label, e.g. Quest with Start mapped to the quest name.
	/// </summary>
	public static void LogEvent(string eventCategory, string eventAction, string eventLabel)
	{
		MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel);

		// Отправка события Appmetrica
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		// Dictionary.Add throws ArgumentNullException for a null key, so eventAction must not be
		// null; the same holds for the keys in the overloads below.
		parameters.Add(eventAction, eventLabel);
		AppMetrica.Instance.ReportEvent(eventCategory, parameters);
	}

	/// <summary>
	/// Two-level form, with action mapped to a dictionary of label to subLabel. SelectInapp, for
	/// example, gives Shop and bank with Bank mapped to Select mapped to the pack name.
	/// </summary>
	public static void LogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel)
	{
		MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventSubLabel);

		// Отправка события Appmetrica
		Dictionary<string, object> localParameters = new Dictionary<string, object>();
		localParameters.Add(eventLabel, eventSubLabel);

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(eventAction, localParameters);

		AppMetrica.Instance.ReportEvent(eventCategory, parameters);
	}

	/// <summary>
	/// Three-level form, with action mapped to label, label to subLabel, and subLabel to
	/// lastSubLabel. The dictionaries are built innermost first so that each can be added to the
	/// next.
	/// </summary>
	public static void LogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel, string eventLastSubLabel)
	{
		MyDebug.Log("LogEvent: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventSubLabel + " " + eventLastSubLabel);

		// Отправка события Appmetrica
		Dictionary<string, object> localParameters2 = new Dictionary<string, object>();
		localParameters2.Add(eventSubLabel, eventLastSubLabel);

		Dictionary<string, object> localParameters = new Dictionary<string, object>();
		localParameters.Add(eventLabel, localParameters2);

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add(eventAction, localParameters);
		AppMetrica.Instance.ReportEvent(eventCategory, parameters);
	}

	public static void TestEvent()
	{
		LogEvent("TEST", "TEST", "TEST");
	}

	public static void AppsFlyerLogEvent(string eventCategory, string eventAction, string eventLabel)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("Action", eventAction);
		eventValues.Add("Label", eventLabel);
	}

	public static void AppsFlyerLogEvent(string eventCategory, string eventAction, string eventLabel, string eventSubLabel)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("Action", eventAction);
		eventValues.Add("Label", eventLabel);
		eventValues.Add("SubLabel", eventSubLabel);
	}

	public static void AppsFlyerLogPurchases(ProductMetadata product, string content_type, string content_id)
	{
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		// localizedPrice is cast to float and formatted with the current culture, so the decimal
		// separator follows the device locale.
		string value = ((float)product.localizedPrice).ToString();
		eventValues.Add("af_revenue", value);
		eventValues.Add("af_content_type", "category_a");				// What product category
		eventValues.Add("af_content_id", "1234567");					// What specific items were purchased
		eventValues.Add("af_currency", product.isoCurrencyCode);	// Revenue currency
	}
}
