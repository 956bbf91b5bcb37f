// Stand-in for UnityEngine's services (Unity engine): Social, Unity Analytics and Unity IAP, written for this game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    // The members Social's statics forward to the active platform.
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // Unity's default platform before any other is activated: here no local sign-in is
    // available, so the user stays unauthenticated and every request answers false.
    public class Local : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public string userName { get { return "Lerpz"; } }
            public string id { get { return "0"; } }
            public bool authenticated { get { return false; } }
            /// <summary>
            /// Unity's Local platform signs the user in and calls back true; this one always calls
            /// back false, so authenticated never becomes true.
            /// </summary>
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        readonly ILocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Refuse(callback); }
        public void ReportScore(long score, string board, Action<bool> callback) { Refuse(callback); }
        public void LoadAchievements(Action<IAchievement[]> callback) { if (callback != null) callback(new IAchievement[0]); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }

        static void Refuse(Action<bool> callback)
        {
            Debug.Log("You need to authenticate the local user first");
            if (callback != null) callback(false);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Local()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // The last events sent, oldest first (kept for tests).
        public static List<KeyValuePair<string, IDictionary<string, object>>> sent = new List<KeyValuePair<string, IDictionary<string, object>>>();
        const int kept = 100;

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        // Prints "Analytics: name {k=v,...}" and records the event.
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "{}" : "{" + string.Join(",", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            Console.Out.WriteLine("Analytics: " + customEventName + " " + data);
            sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            if (sent.Count > kept) sent.RemoveAt(0);
            // Every event gets Ok and is only printed and kept in memory; Unity Analytics can
            // answer other results, such as not initialized, disabled or over its size and rate
            // limits.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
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

    public interface IPurchasingModule { }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        // Whether the stand-in store's purchases go through; only a test sets it.
        public static bool paid;

        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    // Store-specific ids of a product: { storeSpecificId, storeName... } entries.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id; this.storeSpecificId = storeSpecificId; this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    // The store's localized data. The stand-in store knows no prices: localizedPriceString is ""
    // unless a test sets it.
    public class ProductMetadata
    {
        public string localizedPriceString { get; set; } = "";
    }

    public class Product
    {
        public Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; set; } = true;
        public string transactionID { get; set; }
        public string receipt { get; set; }
    }

    public class ProductCollection
    {
        readonly List<Product> list = new List<Product>();

        internal ProductCollection(IEnumerable<Product> products) { list.AddRange(products); }

        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; private set; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The purchasing modules are ignored, and every builder starts with an empty product
            // list; in Unity the modules choose and configure the store that is used.
            return new ConfigurationBuilder();
        }

        // The device is an Android build, so the Google Play id is the store-specific one.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null)
                foreach (KeyValuePair<string, string> p in storeIDs)
                    if (p.Key == GooglePlay.Name) storeId = p.Value;
            products.RemoveAll(d => d.id == id);
            products.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    // The stand-in store. Its answers come on a later frame, on the player loop's thread.
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            Store.Later(() =>
            {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
            {
                this.listener = listener;
                products = new ProductCollection(definitions.Select(d => new Product(d)));
            }

            public static void Later(Action action)
            {
                Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, Player.scheduler);
            }

            // An unknown id fails as unavailable, with a product made from the id.
            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    product = new Product(new ProductDefinition(productId, productId, ProductType.Consumable)) { availableToPurchase = false };
                }
                InitiatePurchase(product);
            }

            // Unpaid purchases fail as declined; paid ones are handed to ProcessPurchase.
            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.Log("Trying to purchase null Product");
                    return;
                }
                bool paid = StandardPurchasingModule.paid;
                Later(() =>
                {
                    if (!product.availableToPurchase)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    else if (!paid)
                    {
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    }
                    else
                    {
                        product.transactionID = Guid.NewGuid().ToString("N");
                        // The receipt holds only Store and TransactionID; Unity's unified receipt
                        // also carries a Payload with the store's own receipt data.
                        product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + product.transactionID + "\"}";
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            // Nothing was bought before on this stand-in store, so restoring succeeds at once.
            public void RestoreTransactions(Action<bool> callback)
            {
                Later(() => { if (callback != null) callback(true); });
            }
        }
    }
}
