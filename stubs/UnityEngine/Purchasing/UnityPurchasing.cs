// Stand-in for Unity IAP's UnityPurchasing: a store that initialises at once and where nothing gets paid unless a test says so.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initialize calls the listener's OnInitialized at once, with every added product available.
    /// A purchase answers unpaid: OnPurchaseFailed(product, PaymentDeclined), or (null,
    /// ProductUnavailable) for an unknown id. Only Pay, the test hook, makes a purchase go through.
    /// </summary>
    public static class UnityPurchasing
    {
        private static Store store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            store = new Store(listener, builder.definitions.ConvertAll(d => new Product(d)).ToArray());
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// Test hook, not part of Unity IAP: the product is paid, so the listener of the last
        /// Initialize gets ProcessPurchase with it (OnPurchaseFailed(null, ProductUnavailable) for
        /// an unknown id).
        /// </summary>
        public static void Pay(string productId)
        {
            Product product = store.products.WithID(productId);
            if (product == null) {
                store.listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            store.listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private class Store : IStoreController, IExtensionProvider
        {
            internal readonly IStoreListener listener;

            internal Store(IStoreListener listener, Product[] products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
