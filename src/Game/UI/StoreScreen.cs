/*
 * Builds the shop screen from three lists of credit, boost and care packs. Each SetData call
 * destroys the previous views and instantiates new ones without a parent; Layout then moves every
 * view into the placeholder for its index and the current orientation, and Update repeats that
 * move whenever the orientation changes. ShowTab switches between the shop's sections and
 * highlights the matching tab.
 */
using System.Collections.Generic;
using Game.Model;
using ZenroVex;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI {
    public class StoreScreen : Screen
    {
        [Header("Credits Pack")]
        [SerializeField] private CreditPackView creditPackPrefab;
        [SerializeField] private Transform[] creditLandscapePlaceholders;
        [SerializeField] private Transform[] creditPortraitPlaceholders;
        [Header("Boost Pack")]
        [SerializeField] private BoostPackView boostPackPrefab;
        [SerializeField] private Transform[] boostLandscapePlaceholders;
        [SerializeField] private Transform[] boostPortraitPlaceholders;
        [Header("Care Pack")]
        [SerializeField] private CarePackView carePackPrefab;
        [SerializeField] private Transform[] carePackLandscapePlaceholders;
        [SerializeField] private Transform[] carePackPortraitPlaceholders;
        /// <summary>
        /// screens and tabs are parallel lists that ShowTab indexes by the same position.
        /// </summary>
        [SerializeField] private List<GameObject> screens;
        [SerializeField] private List<Image> tabs;

        private BoostPackView[] boosts;
        private CreditPackView[] credits;
        private CarePackView[] carePacks;
        private bool isLandscape;
        
        // --------------------
        // API
        // --------------------
        public void SetData(List<CreditPack> creditModels, List<BoostPack> boostModels, List<CarePack> careModels)
        {
            // Instantiate credits packs views
            if (credits != null) foreach (var view in credits) if(view != null) Destroy(view.gameObject);
            // Old views are destroyed before the array is replaced; the null check skips views
            // already destroyed.
            credits = new CreditPackView[creditModels.Count];
            for (int i = 0; i < credits.Length; i++) {
                // A local per iteration gives each closure its own pack.
                var credit = creditModels[i];
                credits[i] = Instantiate(creditPackPrefab).SetData(
                    credit,
                    (productKey) =>
                    {
                        // Credit and care views hand back their pack's purchase id, and the store
                        // purchase goes through Purchaser.
                        Purchaser.Instance.Purchase(productKey);
                    }
                );
            }
            
            // Instantiate boost packs views
            if (boosts != null) foreach (var view in boosts) if(view != null) Destroy(view.gameObject);
            boosts = new BoostPackView[boostModels.Count];
            for (int i = 0; i < boosts.Length; i++) {
                var boost = boostModels[i];
                boosts[i] = Instantiate(boostPackPrefab).SetData(
                    boost,
                    () =>
                    {
                        // Boost packs have two routes: real money through Purchaser by purchase
                        // id, or credits through MainController.
                        Purchaser.Instance.Purchase(boost.PurchaseId);
                    },
                    () =>
                    {
                        MainController.Instance.PurchaseBoostPack(boost);
                    }
                );
            }
            
            // Instantiate care packs views
            if (carePacks != null) foreach (var view in carePacks) if(view != null) Destroy(view.gameObject);
            carePacks = new CarePackView[careModels.Count];
            for (int i = 0; i < carePacks.Length; i++) {
                var careModel = careModels[i];
                carePacks[i] = Instantiate(carePackPrefab).SetData(
                    careModel,
                    (productKey) =>
                    {
                        Purchaser.Instance.Purchase(productKey);
                    }
                );
            }

            // Forced, because the new views have no parent yet and the orientation may not have
            // changed.
            Layout(true);
        }

        public void ShowTab(int tab) {
            for (int i = 0; i < screens.Count; i++) {
                screens[i].SetActive(i == tab);
                // The selected tab gets the shop color at full alpha and the others at half; with
                // tab 1 of three, only screen 1 stays active.
                tabs[i].color = NavigationController.Instance.shopTabsColor.WithAlpha(i == tab ? 1 : 0.5f);
            }
        }

        void Awake()
        {
            // Starts on the first section.
            ShowTab(0);
        }

        // --------------------
        // INTERNAL
        // --------------------
        void Update()
        {
            // Runs every frame but reparents only after an orientation change; it reads the view
            // arrays, so SetData must have run first.
            Layout();
        }

        private void Layout(bool forceTransport = false)
        {
            // Only if orientation has changed...
            if (OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport) return;
            isLandscape = OrientationChangeHandler.IsLandscape;

            // Each placeholder array needs at least as many slots as its views.
            for (int i = 0; i < boosts.Length; i++)
            {
                boosts[i].transform.SetParent(OrientationChangeHandler.IsLandscape ? boostLandscapePlaceholders[i] : boostPortraitPlaceholders[i], false);
            }

            for (int i = 0; i < credits.Length; i++)
            {
                credits[i].transform.SetParent(OrientationChangeHandler.IsLandscape ? creditLandscapePlaceholders[i] : creditPortraitPlaceholders[i], false);
            }

            for (int i = 0; i < carePacks.Length; i++)
            {
                carePacks[i].transform.SetParent(OrientationChangeHandler.IsLandscape ? carePackLandscapePlaceholders[i] : carePackPortraitPlaceholders[i], false);
            }
        }
    }

}
