/*
 * Acts as a single lazily filled cache for the game's data: static tables read from text assets
 * under data/, and player state read from persistent storage. Each property loads its object on
 * first read and returns the cached one afterwards. Some guard with a bool flag, others with a
 * null check, and three also reload when SceneIsland's region changes. Setters on player-state
 * properties replace the cache and write it back at once, while setters on the incendent and
 * RewardChest tables ignore the value and only drop the cache. ResetInit and the Clear methods
 * force selected tables to reload.
 */
using UnityEngine;

public class ParseObjects
{
	/// <summary>
	/// Created by the instance getter on first use; Reset goes through that getter, so calling
	/// Reset first also creates the instance.
	/// </summary>
	private static ParseObjects _instance;
	/// <summary>
	/// Prefix for every text asset name below; items, for example, is loaded from data/items.
	/// </summary>
	private const string dataPath = "data/";

	/// <summary>
	/// For getters that test only their flag, a true flag means the loader already ran, even if it
	/// returned null. Clearing the flag is what makes the getter load again.
	/// </summary>
	private bool itemsIsinit;
	private ItemCollection _items;
	private bool defaultValueIsinit;
	private DefaultCollection _defaultValue;
	private bool recipesIsinit;
	private RecipeCollection _recipes;
	private bool npcsIsinit;
	private NPCCollection _npcs;
	private bool resourcesIsinit;
	private ResourcesCollection _resources;
	private bool shopIsinit;
	private ShopCollection _shop;
	private bool _offersIsInit;
	private Survival.Interface.Game.Offer.OffersCollections _offers;
	private bool _salesIsInit;
	private Survival.Interface.Game.Sales.SalesCollection _sales;
	private bool _currentUserOffersInit;
	private Survival.Interface.Game.Offer.CurrentUserOffers _currentUserOffers;
	private bool _currentUserSaleInit;
	private Survival.Interface.Game.Sales.CurrentUserSale _currentUserSale;
	private bool _currentUserIncendentsInit;
	private Survival.Incendent.CurrentIncendentsCollection _currentUserIncendents;
	private bool _currentBalanceInit;
	private Survival.Save.BalanceDataCollection _currentBalance;
	private bool _timerCollectionInit;
	private Survival.Timer.TimerCollection _timerCollection;
	private bool _timerResPetCollectionInit;
	private PetResurrectionTimersCollection _timerResPetCollection;
	private bool _atomicActionsLogInit;
	private Survival.Incendent.AtomicActionsLog _atomicActionsLog;
	private Survival.Incendent.IncendentConfigCollection _incendent;
	private bool _statisticInit;
	private SavePlayerStatistic _statistic;
	private Survival.Save.SavePlayerPosition _savePlayerPosition;
	private bool _saveItemsInit;
	private Survival.Save.SaveItems _saveItems;
	private Survival.Save.SavePurchases _savePurchases;
	private Survival.Save.SaveTutorial _tutorial;
	private Survival.Save.SaveDespawnedResources _despawnedResources;
	private Survival.Save.SaveStats _stats;
	private Survival.Save.SaveTemp _temp;
	private bool _petsDataInit;
	private Survival.Save.PetsData _petsData;
	/// <summary>
	/// Holds the region that Buildings was last loaded for. It starts null, but the null check on
	/// _buildingsData already covers the first read.
	/// </summary>
	private string _buildingsRegion;
	private Survival.Save.SaveBuildings _buildingsData;
	private bool _chestDataInit;
	private Survival.Save.SaveChest _chestData;
	private Survival.Interface.RewardedChest.RewardChestAward _rewardChest;
	private bool rouletteIsinit;
	private RouletteCollection _roulette;
	private bool dailyRewardIsinit;
	private DailyRewardCollection _dailyReward;
	private Survival.Save.SaveUserData _saveUserData;
	private bool isTestIsinit;
	private TestCollection _isTest;
	private bool _newsIsInit;
	private Assets.Scripts.Parse.NewsCollection.NewsCollection _news;
	private bool _essensesIsInit;
	private EssencesCollection _essenses;
	private bool sceneIsinit;
	private SceneCollection _scene;
	/// <summary>
	/// Regions that PlayerPosition and DespawnedResources were last loaded for, compared on each
	/// read with SceneIsland.instance.Region.
	/// </summary>
	private string _positionRegion = string.Empty;
	private string _loadedRegion = string.Empty;

	public static ParseObjects instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ParseObjects();
			}
			return _instance;
		}
	}

	public ItemCollection items
	{
		get
		{
			// The flag is set before the load, so a null result is kept and returned without a
			// retry until ResetInit clears the flag.
			if (!itemsIsinit)
			{
				itemsIsinit = true;
				_items = ItemCollection.LoadFromTextAsset(dataPath + "items");
			}
			return _items;
		}
	}

	public DefaultCollection defaultValue
	{
		get
		{
			if (!defaultValueIsinit)
			{
				defaultValueIsinit = true;
				_defaultValue = DefaultCollection.LoadFromTextAsset(dataPath + "default_value");
			}
			return _defaultValue;
		}
	}

	public RecipeCollection recipes
	{
		get
		{
			if (!recipesIsinit)
			{
				recipesIsinit = true;
				_recipes = RecipeCollection.LoadFromTextAsset(dataPath + "recipes");
			}
			return _recipes;
		}
	}

	public NPCCollection npcs
	{
		get
		{
			if (!npcsIsinit)
			{
				npcsIsinit = true;
				_npcs = NPCCollection.LoadFromTextAsset(dataPath + "npcs");
			}
			return _npcs;
		}
	}

	public ResourcesCollection resources
	{
		get
		{
			if (!resourcesIsinit)
			{
				resourcesIsinit = true;
				_resources = ResourcesCollection.LoadFromTextAsset(dataPath + "resources");
			}
			return _resources;
		}
	}

	public ShopCollection shop
	{
		get
		{
			if (!shopIsinit)
			{
				shopIsinit = true;
				// Appends the saved user's AbTest value to the asset name, so the first shop read
				// also loads UserData. ClearShop is needed before a different value can pick a
				// different asset.
				_shop = ShopCollection.LoadFromTextAsset(dataPath + "shop" + UserData.AbTest);
				Debug.Log(UserData.AbTest);
			}
			return _shop;
		}
	}

	public Survival.Interface.Game.Offer.OffersCollections Offers
	{
		get
		{
			// Also reloads while _offers is null, so a load that returns null is retried on every
			// read; News and Essences follow the same rule.
			if (!_offersIsInit || _offers == null)
			{
				_offersIsInit = true;
				_offers = Survival.Interface.Game.Offer.OffersCollections.LoadFromTextAsset(dataPath + "offer");
			}
			return _offers;
		}
	}

	public Survival.Interface.Game.Sales.SalesCollection Sales
	{
		get
		{
			if (!_salesIsInit)
			{
				_salesIsInit = true;
				_sales = Survival.Interface.Game.Sales.SalesCollection.LoadFromTextAsset(dataPath + "sales");
			}
			return _sales;
		}
	}

	public Survival.Interface.Game.Offer.CurrentUserOffers CurrentUserOffers
	{
		get
		{
			if (!_currentUserOffersInit)
			{
				_currentUserOffersInit = true;
				// Per-user state is read from a data folder under Application.persistentDataPath,
				// the same base path the other path-taking per-user getters pass.
				_currentUserOffers = Survival.Interface.Game.Offer.CurrentUserOffers.LoadFromPersistentData(Application.persistentDataPath + "/data");
				// Each array missing from the save is replaced with an empty one, so callers can
				// loop without null checks. This runs once per load, only while the flag is false.
				if (_currentUserOffers.CachedTimedOffers == null)
				{
					_currentUserOffers.CachedTimedOffers = new Survival.Interface.Game.Offer.TimedOffer[0];
				}
				if (_currentUserOffers.BuyedOffers == null)
				{
					_currentUserOffers.BuyedOffers = new global::Offer[0];
				}
				if (_currentUserOffers.LookedOffers == null)
				{
					_currentUserOffers.LookedOffers = new global::Offer[0];
				}
				if (_currentUserOffers.ActiveAutoOffers == null)
				{
					_currentUserOffers.ActiveAutoOffers = new Survival.Interface.Game.Offer.AutoOffer[0];
				}
				if (_currentUserOffers.CachedAutoOfferLists == null)
				{
					_currentUserOffers.CachedAutoOfferLists = new Survival.Interface.Game.Offer.IndividualOffersCollection[0];
				}
				if (_currentUserOffers.CurrentTimedOffers == null)
				{
					_currentUserOffers.CurrentTimedOffers = new Survival.Interface.Game.Offer.TimedOffer[0];
				}
				if (_currentUserOffers.CachedSubscriptions == null)
				{
					_currentUserOffers.CachedSubscriptions = new Survival.Interface.Game.Offer.Subscription[0];
				}
				if (_currentUserOffers.CurrentSubscriptions == null)
				{
					_currentUserOffers.CurrentSubscriptions = new Survival.Interface.Game.Offer.Subscription[0];
				}
			}
			return _currentUserOffers;
		}
		// Assigning replaces the cache and writes the save at once. This class saves only from
		// setters, so edits to the returned object are written here only when it is assigned back.
		set
		{
			_currentUserOffers = value;
			Survival.Interface.Game.Offer.CurrentUserOffers.SaveCurrentUserOffers(_currentUserOffers);
		}
	}

	public Survival.Interface.Game.Sales.CurrentUserSale CurrentUserSale
	{
		get
		{
			// Guarded by the object itself rather than _currentUserSaleInit, so this reloads
			// whenever the cached value is null.
			if (_currentUserSale == null)
			{
				_currentUserSaleInit = true;
				_currentUserSale = Survival.Interface.Game.Sales.CurrentUserSale.LoadFromPersistentData(Application.persistentDataPath + "/data");
			}
			return _currentUserSale;
		}
		set
		{
			_currentUserSale = value;
			Survival.Interface.Game.Sales.CurrentUserSale.SaveCurrentUserSales(_currentUserSale);
		}
	}

	public Survival.Incendent.CurrentIncendentsCollection CurrentUserIncendents
	{
		get
		{
			if (_currentUserIncendents == null)
			{
				_currentUserIncendentsInit = true;
				_currentUserIncendents = Survival.Incendent.CurrentIncendentsCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
				// Each missing list is created with three empty ReactiveCollections, so a save
				// without them still yields readable indexes 0 to 2 for Completed, Started and
				// Failed.
				if (_currentUserIncendents.Completed == null)
				{
					_currentUserIncendents.Completed = new UniRx.ReactiveCollection<Survival.Incendent.Incendent>[3];
					for (int i = 0; i < 3; i++)
					{
						_currentUserIncendents.Completed[i] = new UniRx.ReactiveCollection<Survival.Incendent.Incendent>();
					}
				}
				if (_currentUserIncendents.Started == null)
				{
					_currentUserIncendents.Started = new UniRx.ReactiveCollection<Survival.Incendent.Incendent>[3];
					for (int i = 0; i < 3; i++)
					{
						_currentUserIncendents.Started[i] = new UniRx.ReactiveCollection<Survival.Incendent.Incendent>();
					}
				}
				if (_currentUserIncendents.Failed == null)
				{
					_currentUserIncendents.Failed = new UniRx.ReactiveCollection<Survival.Incendent.Incendent>[3];
					for (int i = 0; i < 3; i++)
					{
						_currentUserIncendents.Failed[i] = new UniRx.ReactiveCollection<Survival.Incendent.Incendent>();
					}
				}
			}
			return _currentUserIncendents;
		}
		set
		{
			_currentUserIncendents = value;
			Survival.Incendent.CurrentIncendentsCollection.SaveCurrentIncendents(_currentUserIncendents);
		}
	}

	public Survival.Save.BalanceDataCollection CurrentBalance
	{
		get
		{
			if (_currentBalance == null)
			{
				_currentBalanceInit = true;
				_currentBalance = Survival.Save.BalanceDataCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
			}
			return _currentBalance;
		}
		set
		{
			_currentBalance = value;
			Survival.Save.BalanceDataCollection.SaveCurrentBalance(_currentBalance);
		}
	}

	public Survival.Timer.TimerCollection TimerCollection
	{
		get
		{
			if (_timerCollection == null)
			{
				_timerCollectionInit = true;
				_timerCollection = Survival.Timer.TimerCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
			}
			return _timerCollection;
		}
		set
		{
			_timerCollection = value;
			Survival.Timer.TimerCollection.SaveTimers(_timerCollection);
		}
	}

	public PetResurrectionTimersCollection TimerResPetCollection
	{
		get
		{
			if (_timerResPetCollection == null)
			{
				_timerResPetCollectionInit = true;
				_timerResPetCollection = PetResurrectionTimersCollection.LoadFromPersistentData(Application.persistentDataPath + "/data");
			}
			return _timerResPetCollection;
		}
		set
		{
			_timerResPetCollection = value;
			PetResurrectionTimersCollection.SaveTimers(_timerResPetCollection);
		}
	}

	public Survival.Incendent.AtomicActionsLog ActionsLog
	{
		get
		{
			if (_atomicActionsLog == null)
			{
				_atomicActionsLogInit = true;
				_atomicActionsLog = Survival.Incendent.AtomicActionsLog.LoadFromPersistentData(Application.persistentDataPath + "/data");
			}
			return _atomicActionsLog;
		}
		set
		{
			_atomicActionsLog = value;
			Survival.Incendent.AtomicActionsLog.SaveCurrentIncendents(_atomicActionsLog);
		}
	}

	public Survival.Incendent.IncendentConfigCollection incendent
	{
		get
		{
			if (_incendent == null)
			{
				_incendent = Survival.Incendent.IncendentConfigCollection.LoadFromTextAsset(dataPath + "incendent");
			}
			return _incendent;
		}
		// Ignores the assigned value and only drops the cache, so assigning anything forces the
		// next read to reload the incendent table from its text asset.
		set
		{
			_incendent = null;
		}
	}

	public SavePlayerStatistic PlayerStatistic
	{
		get
		{
			if (!_statisticInit)
			{
				_statisticInit = true;
				_statistic = SavePlayerStatistic.LoadFromPersistentData();
			}
			return _statistic;
		}
		set
		{
			_statistic = value;
			SavePlayerStatistic.SaveCurrentStatistic(_statistic);
		}
	}

	public Survival.Save.SavePlayerPosition PlayerPosition
	{
		get
		{
			// Reloads when nothing is cached or when the current island region differs from the
			// last loaded one. The region is recorded before loading.
			if (_savePlayerPosition == null || _positionRegion != SceneIsland.instance.Region)
			{
				_positionRegion = SceneIsland.instance.Region;
				_savePlayerPosition = Survival.Save.SavePlayerPosition.LoadFromPersistentData();
			}
			return _savePlayerPosition;
		}
		set
		{
			// The setter leaves _positionRegion as it was, so the next read still compares against
			// the region of the last load.
			_savePlayerPosition = value;
			Survival.Save.SavePlayerPosition.SaveCurrentPosition(_savePlayerPosition);
		}
	}

	public Survival.Save.SaveItems ItemsSave
	{
		get
		{
			if (!_saveItemsInit)
			{
				_saveItemsInit = true;
				_saveItems = Survival.Save.SaveItems.LoadFromPersistentData();
			}
			return _saveItems;
		}
		set
		{
			_saveItems = value;
			Survival.Save.SaveItems.SaveCurrentItems(_saveItems);
		}
	}

	/// <summary>
	/// Has no setter, so this class never writes purchases back.
	/// </summary>
	public Survival.Save.SavePurchases PurchasesSave
	{
		get
		{
			if (_savePurchases == null)
			{
				_savePurchases = Survival.Save.SavePurchases.LoadFromPersistentData();
			}
			return _savePurchases;
		}
	}

	public Survival.Save.SaveTutorial Tutorial
	{
		get
		{
			if (_tutorial == null)
			{
				_tutorial = Survival.Save.SaveTutorial.LoadFromPersistentData();
			}
			return _tutorial;
		}
		set
		{
			_tutorial = value;
			Survival.Save.SaveTutorial.SaveCurrentTutorial(_tutorial);
		}
	}

	public Survival.Save.SaveDespawnedResources DespawnedResources
	{
		get
		{
			// Same region check as PlayerPosition, except that _loadedRegion is updated after the
			// load rather than before it.
			if (_despawnedResources == null || _loadedRegion != SceneIsland.instance.Region)
			{
				_despawnedResources = Survival.Save.SaveDespawnedResources.LoadFromPersistentData();
				_loadedRegion = SceneIsland.instance.Region;
			}
			return _despawnedResources;
		}
		set
		{
			_despawnedResources = value;
			Survival.Save.SaveDespawnedResources.SaveCurrentDespawnedResources(_despawnedResources);
		}
	}

	public Survival.Save.SaveStats Stats
	{
		get
		{
			if (_stats == null)
			{
				_stats = Survival.Save.SaveStats.LoadFromPersistentData();
			}
			return _stats;
		}
		set
		{
			_stats = value;
			Survival.Save.SaveStats.SaveCurrentStats(_stats);
		}
	}

	public Survival.Save.SaveTemp Temp
	{
		get
		{
			if (_temp == null)
			{
				_temp = Survival.Save.SaveTemp.LoadFromPersistentData();
			}
			return _temp;
		}
		set
		{
			_temp = value;
			Survival.Save.SaveTemp.SaveCurrentTemp(_temp);
		}
	}

	public Survival.Save.PetsData Pets
	{
		get
		{
			if (!_petsDataInit)
			{
				_petsDataInit = true;
				_petsData = Survival.Save.PetsData.LoadFromPersistentData();
			}
			return _petsData;
		}
		set
		{
			_petsData = value;
			Survival.Save.PetsData.SaveCurrentPets(_petsData);
		}
	}

	public Survival.Save.SaveBuildings Buildings
	{
		get
		{
			// Region-keyed like PlayerPosition: a change of SceneIsland.instance.Region makes the
			// next read load the buildings save again.
			if (_buildingsData == null || _buildingsRegion != SceneIsland.instance.Region)
			{
				_buildingsRegion = SceneIsland.instance.Region;
				_buildingsData = Survival.Save.SaveBuildings.LoadFromPersistentData();
			}
			return _buildingsData;
		}
		set
		{
			_buildingsData = value;
			Survival.Save.SaveBuildings.SaveCurrentBuildings(_buildingsData);
		}
	}

	public Survival.Save.SaveChest Chests
	{
		get
		{
			if (!_chestDataInit)
			{
				_chestDataInit = true;
				_chestData = Survival.Save.SaveChest.LoadFromPersistentData();
			}
			return _chestData;
		}
		set
		{
			_chestData = value;
			Survival.Save.SaveChest.SaveCurrentChest(_chestData);
		}
	}

	public Survival.Interface.RewardedChest.RewardChestAward RewardChest
	{
		get
		{
			if (_rewardChest == null)
			{
				_rewardChest = Survival.Interface.RewardedChest.RewardChestAward.LoadFromTextAsset(dataPath + "rewardChestAward");
			}
			return _rewardChest;
		}
		// Like the incendent setter, this discards the cache so the next read reloads
		// rewardChestAward.
		set
		{
			_rewardChest = null;
		}
	}

	public RouletteCollection roulette
	{
		get
		{
			if (!rouletteIsinit)
			{
				rouletteIsinit = true;
				_roulette = RouletteCollection.LoadFromTextAsset(dataPath + "roulette");
			}
			return _roulette;
		}
	}

	public DailyRewardCollection dailyReward
	{
		get
		{
			if (!dailyRewardIsinit)
			{
				dailyRewardIsinit = true;
				_dailyReward = DailyRewardCollection.LoadFromTextAsset(dataPath + "daily_rewards");
			}
			return _dailyReward;
		}
	}

	/// <summary>
	/// Also read by the shop getter for its AbTest suffix. It has no setter, and nothing in
	/// ResetInit or the Clear methods drops it.
	/// </summary>
	public Survival.Save.SaveUserData UserData
	{
		get
		{
			if (_saveUserData == null)
			{
				_saveUserData = Survival.Save.SaveUserData.LoadFromPersistentData();
			}
			return _saveUserData;
		}
	}

	public TestCollection isTest
	{
		get
		{
			if (!isTestIsinit)
			{
				isTestIsinit = true;
				_isTest = TestCollection.LoadFromTextAsset(dataPath + "test");
			}
			return _isTest;
		}
	}

	public Assets.Scripts.Parse.NewsCollection.NewsCollection News
	{
		get
		{
			if (!_newsIsInit || _news == null)
			{
				_newsIsInit = true;
				_news = Assets.Scripts.Parse.NewsCollection.NewsCollection.LoadFromTextAsset(dataPath + "news");
			}
			return _news;
		}
	}

	public EssencesCollection Essences
	{
		get
		{
			if (!_essensesIsInit || _essenses == null)
			{
				_essensesIsInit = true;
				_essenses = EssencesCollection.LoadFromTextAsset(dataPath + "essenses");
			}
			return _essenses;
		}
	}

	/// <summary>
	/// Static shortcut that creates the singleton if needed and clears its load flags.
	/// </summary>
	public static void Reset()
	{
		instance.ResetInit();
	}

	/// <summary>
	/// Clears the load flags of the listed tables and offer/sale state without nulling their
	/// objects, so getters that test one of these flags reload on their next read. Getters guarded
	/// only by null or region checks, and flags not listed here such as sceneIsinit, keep their
	/// cached objects.
	/// </summary>
	public void ResetInit()
	{
		itemsIsinit = false;
		recipesIsinit = false;
		npcsIsinit = false;
		resourcesIsinit = false;
		shopIsinit = false;
		rouletteIsinit = false;
		dailyRewardIsinit = false;
		_salesIsInit = false;
		_offersIsInit = false;
		_currentUserSaleInit = false;
		_currentUserOffersInit = false;
		defaultValueIsinit = false;
		isTestIsinit = false;
	}

	/// <summary>
	/// Drops both the flag and the object, so the next recipes read reloads from the text asset and
	/// this class no longer references the old collection.
	/// </summary>
	public void ClearRecipes()
	{
		recipesIsinit = false;
		_recipes = null;
	}

	public void ClearShop()
	{
		shopIsinit = false;
		_shop = null;
	}

	public void ClearRoulette()
	{
		rouletteIsinit = false;
		_roulette = null;
	}

	public void ClearDailyReward()
	{
		dailyRewardIsinit = false;
		_dailyReward = null;
	}

	public SceneCollection scene
	{
		get
		{
			if (!sceneIsinit)
			{
				sceneIsinit = true;
				_scene = SceneCollection.LoadFromTextAsset(dataPath + "scenes");
				// After each load, ConvertQualityLevels runs on every additional scene entry;
				// scenes whose additional_scene is null are skipped. ResetInit leaves sceneIsinit
				// set, so the conversion does not run again on cached data.
				for (int i = 0; i < _scene.Scenes.Length; i++)
				{
					if (_scene.Scenes[i].additional_scene != null)
					{
						for (int j = 0; j < _scene.Scenes[i].additional_scene.Length; j++)
						{
							_scene.Scenes[i].additional_scene[j].ConvertQualityLevels();
						}
					}
				}
			}
			return _scene;
		}
	}
}
