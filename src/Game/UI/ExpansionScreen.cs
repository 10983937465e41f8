/*
 * Lists every store as an expansion view placed into orientation-specific slots. The views are
 * created once, one per store, on the first SetData call. Each later call made while the screen is
 * active refreshes every view with its store, its remaining time, and callbacks for switching,
 * buying and speeding up the unlock. Layout moves the views between landscape and portrait
 * placeholders only on creation or when the orientation has changed.
 */
using Game.Model;
using ZenroVex;
using UnityEngine;

namespace Game.UI
{
    public class ExpansionScreen : Screen
    {
        [SerializeField] private ExpansionView expansionPrefab;
        [SerializeField] private Transform[] landscapePlaceholders;
        [SerializeField] private Transform[] portraitPlaceholders;

        private ExpansionView[] expansions;
        private bool isLandscape;

        public void SetData(Data data)
        {
            if (expansions == null)
            {
                expansions = new ExpansionView[data.stores.Count];
                for (int e = 0; e < expansions.Length; e++)
                {
                    expansions[e] = Instantiate(expansionPrefab, transform);
                }
                Layout(true);
            }
            if (!gameObject.activeInHierarchy) return;

            for (int e = 0; e < expansions.Length; e++)
            {
                // Declared inside the loop so that each callback captures its own store.
                Store model = data.stores[e];
                expansions[e].SetData(model, () =>
                {
                    MainController.Instance.SwitchStore(model);
                    NavigationController.Instance.ShowMainScreen();
                }, () =>
                {
                    // Buying goes through a yes/no question; "No" has no callback and only closes
                    // the question.
                    ConfirmationPopup.ShowQuestion(string.Format("Are you sure you want to spend {0} coins?", TextConverter.GetFullNumber(model.CoinsPrice)), "Yes", () =>
                    {
                        MainController.Instance.PurchaseStore(model);
                    }, "No");
                }, () =>
                {
                    MainController.Instance.UnlockStoreFaster(model);
                }, data.RealRemainingTime(model));
            }
            // Called on every refresh so the views follow any orientation change since the last
            // one.
            Layout();
        }

        private void Layout(bool forceTransport = false)
        {
            if (OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport)
            {
                return;
            }

            isLandscape = OrientationChangeHandler.IsLandscape;
            for (int p = 0; p < expansions.Length; p++)
            {
                // The placeholder arrays are indexed by store position, so each needs at least as
                // many entries as there are stores. Passing false keeps the view's local layout
                // values rather than its world position.
                expansions[p].transform.SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[p] : portraitPlaceholders[p], false);
            }
        }
    }
}
