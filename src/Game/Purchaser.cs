/*
 * Connects Unity IAP to the game data. Start registers every credit, boost and care pack as a
 * consumable and the remove-ads id as a non-consumable, then initialises purchasing. On success
 * the controller is kept and the store screen is filled with the packs. Purchase starts a buy
 * through that controller, and ProcessPurchase matches the bought id against each pack list and
 * the remove-ads id, delivering through the data's IStoreController side. Start reads
 * MainController's data, which that component's Awake provides.
 */
using Game.Model;
using Game.UI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Game
{
    /// <summary>
    /// The in-app shop: offers every pack and the removal of ads through the platform store, and
    /// delivers a paid purchase to the game data.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Set in Awake; the not-enough popup buys through Purchase on this instance.
        /// </summary>
        public static Purchaser Instance { get; private set; }

        /// <summary>
        /// Id of the remove-ads product; ProcessPurchase compares against it too.
        /// </summary>
        [SerializeField] private string removeAdsId = "remove_ads";

        /// <summary>
        /// Null until initialisation succeeds; Purchase and ProductPrice check it.
        /// </summary>
        private UnityEngine.Purchasing.IStoreController store;

        private Data Data => MainController.Instance.gdd;

        // --------------------
        // API
        // --------------------
        /// <summary>The store's price text, empty while it has none.</summary>
        public string ProductPrice(string productId)
        {
            // Empty while the store isn't ready, when the id is unknown, or when the price text is
            // null.
            return store?.products.WithID(productId)?.metadata.localizedPriceString ?? string.Empty;
        }

        public void Purchase(string productId)
        {
            // Before initialisation, or after it fails, a purchase only shows a message.
            if (store == null) ConfirmationPopup.ShowMessage("The store is not available right now.");
            else store.InitiatePurchase(productId);
        }

        /// <summary>The menu's remove-ads button.</summary>
        public void PurchaseRemoveAds()
        {
            Purchase(removeAdsId);
        }

        // --------------------
        // STORE
        // --------------------
        public void OnInitialized(UnityEngine.Purchasing.IStoreController controller, IExtensionProvider extensions)
        {
            store = controller;
            // The shop screen is filled only once the store is ready, when ProductPrice can return
            // prices.
            NavigationController.Instance.storeScreen.SetData(Data.creditPacks, Data.boostPacks, Data.carePacks);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("The store failed to initialise: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string id = e.purchasedProduct.definition.id;
            // The data is used through the game's own IStoreController interface, not Unity's type
            // of the same name.
            Game.Model.IStoreController shop = Data;
            CreditPack creditPack = Data.creditPacks.Find(p => p.PurchaseId == id);
            BoostPack boostPack = Data.boostPacks.Find(p => p.PurchaseId == id);
            CarePack carePack = Data.carePacks.Find(p => p.PurchaseId == id);
            // Every list is checked, so an id shared by packs of different kinds would deliver
            // each of them. Boost packs are delivered with the iap flag set.
            if (creditPack != null) shop.PurchaseCredits(creditPack.credits);
            if (boostPack != null) shop.PurchaseBoosts(boostPack, true);
            if (carePack != null) shop.PurchaseCarePacks(carePack);
            if (id == removeAdsId) shop.RemoveAds();
            // Reports Complete straight away, so the store treats the purchase as finished even
            // when the id matched nothing.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason reason)
        {
            ConfirmationPopup.ShowMessage("The purchase failed: " + reason);
        }

        // --------------------
        // CONSTRUCT
        // --------------------
        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // Builds the catalogue from the data's pack lists, so it runs in Start, after
            // MainController's Awake has prepared gdd.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            Data.creditPacks.ForEach(p => builder.AddProduct(p.PurchaseId, ProductType.Consumable));
            Data.boostPacks.ForEach(p => builder.AddProduct(p.PurchaseId, ProductType.Consumable));
            Data.carePacks.ForEach(p => builder.AddProduct(p.PurchaseId, ProductType.Consumable));
            // Non-consumable, so the platform store keeps it owned.
            builder.AddProduct(removeAdsId, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }
    }
}
