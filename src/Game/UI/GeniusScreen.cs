/*
 * Shows one genius view per product of a store, placed in orientation-specific slots along with a
 * header. Switching to a different store destroys the old views, creates new ones and forces a
 * layout. Any call made while the screen is active refreshes each view with its product and a hire
 * callback. Layout reparents the views and the header only when forced or when the orientation
 * differs from the last layout.
 */
using Game.Model;
using ZenroVex;
using UnityEngine;

namespace Game.UI
{
    public class GeniusScreen : Screen
    {
        [SerializeField] private GeniusView expansionPrefab;
        [SerializeField] private Transform[] landscapePlaceholders;
        [SerializeField] private Transform[] portraitPlaceholders;

        [SerializeField] private Transform header;
        [SerializeField] private Transform headerLandscapePlaceholders;
        [SerializeField] private Transform headerPortraitPlaceholders;

        private Game.Model.Store selectedStore;
        private GeniusView[] genius;
        private bool isLandscape;

        public void SetData(Game.Model.Store store)
        {
            if(selectedStore != store)
            {
                selectedStore = store;
                if(genius != null)
                {
                    foreach (var view in genius)
                    {
                        // Skips entries that compare equal to null, which in Unity includes
                        // destroyed objects.
                        if(view!=null)Destroy(view.gameObject);
                    }
                }
                
                // One view per product, parented to the screen until Layout moves it.
                genius = new GeniusView[store.products.Count];
                for (int p = 0; p < genius.Length; p++)
                {
                    genius[p] = Instantiate(expansionPrefab, transform);
                }
                Layout(true);
            }
            // When the screen is inactive, the views are created and placed but not filled.
            if (!gameObject.activeInHierarchy) return;

            for (int p = 0; p < genius.Length; p++)
            {
                Product model = store.products[p];
                genius[p].SetData(model, () =>
                {
                    MainController.Instance.HireGenius(model);
                });
            }
            Layout();
        }

        private void Layout(bool forceTransport = false)
        {
            if (OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport)
            {
                return;
            }
            isLandscape = OrientationChangeHandler.IsLandscape;
            for (int p = 0; p < genius.Length; p++)
            {
                genius[p].transform.SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[p] : portraitPlaceholders[p], false);
            }

            // The header follows the same orientation switch as the views.
            header.transform.SetParent(OrientationChangeHandler.IsLandscape ? headerLandscapePlaceholders : headerPortraitPlaceholders, false);
        }
    }
}
