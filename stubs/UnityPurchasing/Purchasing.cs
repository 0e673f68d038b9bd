// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached. It knows the products the game
// registers and answers unpaid: every purchase the game starts fails with PaymentDeclined, and nothing
// has a price. Only a test's own call, UnityPurchasing.CompletePurchaseForTests, delivers a paid purchase.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public readonly string id;

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString = string.Empty;
        public string localizedTitle = string.Empty;
        public string isoCurrencyCode = string.Empty;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase = true;
        public string transactionID;
    }

    public class ProductCollection
    {
        public Product[] all = new Product[0];

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        public readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Both modules are ignored in this stub and a plain builder is returned, unlike Unity
            // IAP, whose builder is created around the given purchasing module.
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is ignored here, unlike Unity IAP, which keeps it in the product
        /// definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.All(p => p.id != id))
            {
                products.Add(new ProductDefinition(id));
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static StandInStore _store;
        private static int _transactions;

        /// <summary>
        /// The listener is answered synchronously inside this call in the stub, whereas Unity IAP
        /// reports to it later, after reaching the store.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            _store = new StandInStore(listener, builder.products);
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(_store, _store);
        }

        // FOR TESTS ONLY: the store reports a paid purchase of the product, as a real store would after payment.
        // Returns false when the game has not registered the product.
        public static bool CompletePurchaseForTests(string productId)
        {
            Product product = _store == null ? null : _store.products.WithID(productId);
            if (product == null)
            {
                return false;
            }
            product.transactionID = "test-" + (++_transactions);
            _store.Listener.ProcessPurchase(new PurchaseEventArgs(product));
            return true;
        }

        private class StandInStore : IStoreController, IExtensionProvider
        {
            public readonly IStoreListener Listener;
            private readonly ProductCollection _products = new ProductCollection();

            public StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
            {
                Listener = listener;
                _products.all = definitions.Select(d => new Product
                {
                    definition = d,
                    metadata = new ProductMetadata { localizedTitle = d.id }
                }).ToArray();
            }

            public ProductCollection products
            {
                get { return _products; }
            }

            public void InitiatePurchase(string productId)
            {
                Product product = _products.WithID(productId);
                Debug.Log("Billing stand-in: purchase of " + (product == null ? "unknown product" : product.definition.id) + " declined (no store)");
                Listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
