// Stand-in for Unity In-App Purchasing (namespaces UnityEngine.Purchasing and UnityEngine.Purchasing.Extension), a billing
// service that is not rebuilt: the types the shops use, over a catalogue of the game's products. It answers a frame
// after each call, as a store does, and every purchase unpaid (PaymentDeclined). Only a test's own call,
// StandInStore.ApprovePending(), pays for the purchase in flight. Restoring restores nothing, as nothing was ever paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id) => all.FirstOrDefault(product => product.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    // A product's ids in other stores; this store is neither, so each product keeps its own id.
    public class IDs : IEnumerable
    {
        public void Add(string id, params string[] stores) { }

        public IEnumerator GetEnumerator() => Enumerable.Empty<object>().GetEnumerator();
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> products = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is dropped here, while Unity keeps it in each product's definition.
        /// </summary>
        public void AddProduct(string id, ProductType type) => products.Add(id);

        public void AddProduct(string id, ProductType type, IDs storeIDs) => products.Add(id);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            EngineLoop.NextFrame(() =>
            {
                var store = new StandInStore(listener, builder.products);
                if (store.products.all.Any(product => product.availableToPurchase)) listener.OnInitialized(store, store);
                else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            });
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        // The store's catalogue: every product that the game sells, with its price in the store's one currency.
        const string Currency = "USD";
        static readonly Dictionary<string, decimal> catalogue = new Dictionary<string, decimal>
        {
            ["com.kitchen.cookinggame.5gems"] = 0.99m,
            ["com.kitchen.cookinggame.45gems"] = 4.99m,
            ["com.kitchen.cookinggame.100gems"] = 9.99m,
            ["com.kitchen.cookinggame.2500coins"] = 1.99m,
            ["com.kitchen.cookinggame.4500coins"] = 3.49m,
            ["com.kitchen.cookinggame.10000coins"] = 6.99m,
            ["com.kitchen.cookinggame.kitchenpack"] = 19.99m,
            ["com.kitchen.cookinggame.restaurantpack"] = 39.99m,
            ["com.kitchen.cookinggame.megachefpack"] = 79.99m,
            ["com.kitchen.cookinggame.beginnerpack"] = 2.99m,
            ["com.kitchen.cookinggame.upgradelifes"] = 1.49m,
        };

        static Product inFlight;
        static IStoreListener inFlightListener;
        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, IEnumerable<string> ids)
        {
            this.listener = listener;
            products = new ProductCollection
            {
                all = ids.Select(id => new Product
                {
                    definition = new ProductDefinition { id = id, storeSpecificId = id },
                    metadata = new ProductMetadata { isoCurrencyCode = Currency, localizedPrice = catalogue.GetValueOrDefault(id) },
                    availableToPurchase = catalogue.ContainsKey(id),
                }).ToArray()
            };
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            inFlight = product;
            inFlightListener = listener;
            EngineLoop.NextFrame(() =>
            {
                // A second purchase started before this answer replaces the first, which then gets
                // no answer; Unity instead fails the second with ExistingPurchasePending.
                if (inFlight != product) return;
                inFlight = null;
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        // For a test's own call only: pays for the purchase in flight, before the store declines it.
        public static void ApprovePending()
        {
            var product = inFlight;
            inFlight = null;
            // The listener's PurchaseProcessingResult is ignored, while Unity keeps a transaction
            // open until it gets Complete.
            inFlightListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        /// <summary>
        /// Calls back at once with true, while Unity's Apple extension answers only after the App
        /// Store replies, and sends each restored purchase through ProcessPurchase first.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}
