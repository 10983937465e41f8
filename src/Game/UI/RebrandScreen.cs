/*
 * Shows one rebrand view per store, created once, and parents each view to a landscape or portrait
 * placeholder that matches the current orientation. SetData binds each view to its store. Update
 * rechecks the orientation every frame.
 */
namespace Game.UI
{
    using System.Collections.Generic;
    using Game.Model;
    using ZenroVex;
    using UnityEngine;

    public class RebrandScreen : Game.Screen
    {
        [SerializeField]
        private RebrandView rebrandPrefab;

        [SerializeField]
        private Transform[] landscapePlaceholders;

        [SerializeField]
        private Transform[] portraitPlaceholders;

        private RebrandView[] rebrands;

        private bool isLandscape;

        public void SetData(List<Store> storeModels)
        {
            // Views are made only on the first call, using that list's count. Later calls index
            // storeModels up to that count, so later lists must be at least that long.
            if (rebrands == null)
            {
                this.rebrands = new RebrandView[storeModels.Count];
                for (int i = 0; i < rebrands.Length; i++)
                {
                    this.rebrands[i] = Instantiate(this.rebrandPrefab, this.transform);
                }
                // Forced, because isLandscape starts as false. In portrait the orientation check
                // would match, and the views would stay under this object's own transform.
                this.Layout(true);
            }

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            for (int i = 0; i < this.rebrands.Length; i++)
            {
                Store model = storeModels[i];
                // model is declared inside the loop, so each view's rebrand callback captures its
                // own store.
                this.rebrands[i].SetData(model, () => MainController.Instance.Rebrand(model));
            }

            this.Layout();
        }

        private void Update()
        {
            this.Layout();
        }

        private void Layout(bool forceTransport = false)
        {
            // && binds before ||, so this returns when no views exist yet, or when the orientation
            // is unchanged and no force is asked for.
            if (this.rebrands == null || OrientationChangeHandler.IsLandscape == this.isLandscape && !forceTransport)
            {
                return;
            }

            this.isLandscape = OrientationChangeHandler.IsLandscape;

            for (int i = 0; i < this.rebrands.Length; i++)
            {
                this.rebrands[i].transform
                    .SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[i] :
                                   portraitPlaceholders[i], false);
            }
        }
    }
}
