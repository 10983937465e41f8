/*
 * Lays out one ResearchView per research, created on the first SetData call and reused afterwards,
 * in the landscape or portrait placeholder slots for the current orientation. Each view gets its
 * research, the remaining time computed by Data, and a callback that chooses that research through
 * MainController.
 */
using Game.Model;
using ZenroVex;
using UnityEngine;

namespace Game.UI {
    public class ResearchScreen : Screen
    {
        [SerializeField] private ResearchView researchPrefab;
        [SerializeField] private Transform[] landscapePlaceholders;
        [SerializeField] private Transform[] portraitPlaceholders;
        [SerializeField] private GameObject[] portraitOnly;
        [SerializeField] private GameObject[] landscapeOnly;
        
        private ResearchView[] researches;
        private bool isLandscape;

        /// <summary>
        /// Valid only after SetData has created the views.
        /// </summary>
        public Transform TutorialTarget {get => researches[0].transform;}

        // --------------------
        // API
        // --------------------
        public void SetData(Data data)
        {
            // Instantiate research views
            if (researches == null) {
                // The first call fixes the view count; later calls index data.researches by that
                // count.
                researches = new ResearchView[data.researches.Count];
                for (int i = 0; i < researches.Length; i++) {
                    researches[i] = Instantiate(researchPrefab, transform);
                }
                Layout(true);
            }
            
            // While the screen is inactive the views are only created, not refreshed.
            if (!gameObject.activeInHierarchy) return;

            
            // Set data and setup callbacks
            for (int i = 0; i < researches.Length; i++) {
                // A fresh local per iteration gives each callback its own research.
                Research model = data.researches[i];
                researches[i].SetData(
                    model, 
                    data.RealRemainingTime(model), 
                    () => {
                        MainController.Instance.ChooseResearch(model);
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

            for (int i = 0; i < researches.Length; i++)
            {
                // The placeholder arrays need one slot per view; passing false keeps local
                // position and scale, so each view takes its placeholder's place.
                researches[i].transform.SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[i] : portraitPlaceholders[i], false);
            }

            // Switch game objects for landscape or portrait
            foreach (var go in portraitOnly) go.SetActive(OrientationChangeHandler.IsPortrait);
            foreach (var go in landscapeOnly) go.SetActive(OrientationChangeHandler.IsLandscape);
        }
    }

}
