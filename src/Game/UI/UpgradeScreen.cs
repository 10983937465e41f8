/*
 * Shows one UpgradeView per product of the selected store, placed with the header into landscape
 * or portrait placeholders. Views are rebuilt only when a different store is passed; otherwise the
 * existing ones get fresh data. Each view's callback opens that product's upgrade info through
 * MainController.
 */
using Game.Model;
using ZenroVex;
using UnityEngine;

namespace Game.UI {
    public class UpgradeScreen : Screen
    {
        [SerializeField] private UpgradeView upgradePrefab;
        [SerializeField] private Transform[] landscapePlaceholders;
        [SerializeField] private Transform[] portraitPlaceholders;
        [SerializeField] private Transform header;
        [SerializeField] private Transform headerLandscapePlaceholders;
        [SerializeField] private Transform headerPortraitPlaceholders;
        
        private Store selectedStore;
        private UpgradeView[] upgrades;
        private bool isLandscape;

        // --------------------
        // API
        // --------------------
        public void SetData(Store store)
        {
            // Reference comparison: the same store keeps the views, a different one destroys them
            // and creates one per product.
            if (selectedStore != store) {
                selectedStore = store;

                // Instantiate upgrades views
                if (upgrades != null) foreach (var up in upgrades) if(up != null) Destroy(up.gameObject);
                upgrades = new UpgradeView[store.products.Count];
                for (int i = 0; i < upgrades.Length; i++) {
                    upgrades[i] = Instantiate(upgradePrefab, transform);
                }
                
                Layout(true);
            }
            
            // An inactive screen gets its views created but not refreshed.
            if (!gameObject.activeInHierarchy) return;

            // Set data and setup callbacks
            for (int i = 0; i < upgrades.Length; i++) {
                // The local gives each callback its own product.
                Product model = store.products[i];
                upgrades[i].SetData(
                    model, 
                    () => {
                        MainController.Instance.ShowUpgradeInfo(model);
                    }    
                    );
            }
            
            Layout();
        }

        // --------------------
        // INTERNAL
        // --------------------

        private void Layout(bool forceTransport = false)
        {
            // Only if orientation has changed...
            if (OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport) return;
            isLandscape = OrientationChangeHandler.IsLandscape;

            for (int i = 0; i < upgrades.Length; i++)
            {
                // The placeholder arrays need one slot per product.
                upgrades[i].transform.SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[i] : portraitPlaceholders[i], false);
            }

            // The header moves with the views, even when the store has no products.
            header.transform.SetParent(OrientationChangeHandler.IsLandscape ? headerLandscapePlaceholders : headerPortraitPlaceholders, false);
        }
    }

}
