// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with the built products that answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        UserCancelled
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_Instance;
        }
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_Dic = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            m_Dic[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Dic.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Both modules are ignored here; Unity IAP uses them to pick the stores the builder
            // configures.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            // The product type and store ids are dropped, so storeSpecificId stays the plain id,
            // where Unity IAP would take the id listed for the current store.
            m_Products.Add(new ProductDefinition(id));
            return this;
        }
    }

    // The stand-in store knows each product by the one id the builder added.
    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    // The stand-in store has no prices of its own: every product shows the same one.
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; } = "$0.99";
        public decimal localizedPrice { get; private set; } = 0.99m;
        public string isoCurrencyCode { get; private set; } = "USD";
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; } = new ProductMetadata();
        /// <summary>
        /// Always true in this stub; Unity IAP sets it from the store's answer.
        /// </summary>
        public bool availableToPurchase { get; private set; } = true;
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly Product[] m_All;

        internal ProductCollection(Product[] all)
        {
            m_All = all;
        }

        public Product WithID(string id)
        {
            return Array.Find(m_All, p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return Array.Find(m_All, p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        // Test-only switch: when a test sets it, a purchase is paid (ProcessPurchase with a receipt).
        // Back to false on Engine.Reset.
        public static bool TestPays;

        static UnityPurchasing()
        {
            Engine.OnReset += () => TestPays = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization succeeds at once, inside this call, and never fails, where Unity IAP
            // answers later and may report a failure.
            Store store = new Store(listener, builder.m_Products.ConvertAll(d => new Product(d)).ToArray());
            listener.OnInitialized(store, store);
        }
    }

    // Answers a purchase on the next frame: unpaid (UserCancelled) unless UnityPurchasing.TestPays.
    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_Listener;
        int m_Transactions;

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener, Product[] all)
        {
            m_Listener = listener;
            products = new ProductCollection(all);
        }

        public void InitiatePurchase(Product product)
        {
            bool pays = UnityPurchasing.TestPays;
            Loom.QueueOnMainThread(() =>
            {
                if (pays)
                {
                    product.receipt = "{\"Store\":\"test\",\"TransactionID\":\"test." + (++m_Transactions) + "\",\"Payload\":\"\"}";
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                }
            }, 0f);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Always reports failure, at once; Unity IAP calls back after the store restore, with
            // true when it succeeds.
            callback(false);
        }
    }
}
