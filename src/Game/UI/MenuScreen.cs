/*
 * Shows the menu's notification marks and remove-ads state from a Data snapshot, and moves the
 * menu buttons between two sets of placeholders as the screen orientation changes. SetData only
 * sets marks and button state. Update calls Layout every frame, and Layout reparents only when the
 * orientation differs from the one it last applied.
 */
namespace Game.UI
{
    using System.Linq;
    using ZenroVex;
    using Game.Model;
    using UnityEngine;
    using UnityEngine.UI;

    public class MenuScreen : Game.Screen
    {
        [SerializeField]
        private Transform[] landscapePlaceholders;

        [SerializeField]
        private Transform[] portraitPlaceholders;

        [SerializeField]
        private Transform[] menuItems;

        [SerializeField]
        private GameObject boostMark;

        [SerializeField]
        private GameObject achievementMark;

        [SerializeField]
        private GameObject researchMark;

        [SerializeField]
        private GameObject rebrandMark;

        [SerializeField]
        private GameObject followUsReward;

        [SerializeField]
        private Button removeAdsButton;

        [SerializeField]
        private Text removeAdsText;

        public Transform researchesButtonTrtansform;

        /// <summary>
        /// Nullable, so it starts as null, which never equals the current orientation; the first
        /// Layout therefore always reparents.
        /// </summary>
        private bool? isLandscape;

        public void SetData(Data data)
        {
            // While the screen is inactive the marks keep their old state until a later call made
            // while it is active.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Shown only when some boost is owned (count above zero) and none of them is running.
            this.boostMark.SetActive(data.boosts.Any(b => b.count > 0) &&
                                     !data.boosts.Any(b => b.Active));

            this.achievementMark.SetActive(data.achievements.Any(a => a.Unlocked && !a.Claimed));
            this.researchMark.SetActive(data.researches.Any(r => r.CanPurchase));
            this.rebrandMark.SetActive(data.stores.Any(s => s.CanRebrand));

            // gameAds false disables the button and draws its label at half opacity; true enables
            // it at full opacity.
            this.removeAdsButton.interactable = data.gameAds;
            this.removeAdsText.color = removeAdsText.color.WithAlpha(data.gameAds ? 1 : 0.5f);

            this.followUsReward.SetActive(!data.followUs);
        }

        private void Update()
        {
            this.Layout();
        }

        /// <summary>
        /// Runs every frame but only reparents on the first pass and when the orientation changed
        /// since the last one, unless forceTransport is set.
        /// </summary>
        private void Layout(bool forceTransport = false)
        {
            if (OrientationChangeHandler.IsLandscape == this.isLandscape && !forceTransport)
            {
                return;
            }

            this.isLandscape = OrientationChangeHandler.IsLandscape;

            // Item i goes under placeholder i, so both placeholder arrays need at least
            // menuItems.Length entries. Passing false keeps the item's local offsets, so it lands
            // at the placeholder's position.
            for (int i = 0; i < this.menuItems.Length; i++)
            {
                this.menuItems[i].transform
                    .SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[i] :
                        portraitPlaceholders[i], false);
            }
        }
    }
}
