/*
 * The main play screen: currency counts, the active boost, and a product view for every product of
 * every store. The first SetData call makes all the views and Layout places them. After that, each
 * call made while the screen is active refreshes the currencies, the boost status, and the views
 * of active stores with their callbacks. Views of inactive stores are hidden. Layout swaps the
 * landscape and portrait content and reparents the views when the orientation changes.
 */
using Game.Model;
using ZenroVex;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class MainScreen : Screen
    {
        [SerializeField] private ProductView productPrefab;
        [SerializeField] private GameObject landscapeContent;
        [SerializeField] private GameObject portraitContent;
        [SerializeField] private Transform[] landscapePlaceholders;
        [SerializeField] private Transform[] portraitPlaceholders;
        [SerializeField] private Transform header;
        [SerializeField] private Transform headerLandscapePlaceholders;
        [SerializeField] private Transform headerPortraitPlaceholders;

        [SerializeField] private Text coins;
        [SerializeField] private Text credits;
        [SerializeField] private Text boosts;
        [SerializeField] private Image boostIcon;
        [SerializeField] private Text boostRate;
        [SerializeField] private Image boostFill;
        [SerializeField] private Button boostsButton;

        public Transform menuButtonTransform;

        /// <summary>
        /// Indexed [store][product] and public, so other code can reach individual views.
        /// </summary>
        public ProductView[][] products;

        private bool isLandscape;

        public void SetData(Data data)
        {
            if (products == null)
            {
                products = new ProductView[data.stores.Count][];
                for (int s = 0; s < products.Length; s++)
                {
                    products[s] = new ProductView[data.stores[s].products.Count];
                    for (int p = 0; p < products[s].Length; p++)
                    {
                        // Created without a parent; the forced Layout below places them.
                        products[s][p] = Instantiate(productPrefab);
                    }
                }
                Layout(true);
            }
            if (!gameObject.activeInHierarchy) return;

            coins.text = TextConverter.GetFullNumber(data.Coins);
            credits.text = TextConverter.GetShortNumber(data.Credits);

            // Only the first active boost is shown, and the boosts button is disabled while one is
            // running.
            Boost activeBoost = data.boosts.Where(b => b.Active).FirstOrDefault();
            boostsButton.enabled = activeBoost == null;

            boosts.text = activeBoost == null ? "Boosts" : TextConverter.GetShortTime(activeBoost.remainingTime);
            boostRate.text = activeBoost == null ? string.Empty : string.Format("x{0}", data.BoostsRate);
            boostIcon.sprite = activeBoost == null ? SpritePool.GetBoostSprite() : SpritePool.Get(activeBoost.sprite);
            // The fill is the remaining share: for example, 30 of 120 seconds left gives 0.25.
            boostFill.fillAmount = activeBoost == null ? 0 : activeBoost.remainingTime / activeBoost.time;

            for (int s = 0; s < products.Length; s++)
            {
                for (int p = 0; p < products[s].Length; p++)
                {
                    // Views of stores that are not active are hidden and skipped.
                    products[s][p].gameObject.SetActive(data.IsActiveStore(data.stores[s]));
                    if (data.IsActiveStore(data.stores[s]))
                    {
                        Store store = data.stores[s];
                        Product model = data.stores[s].products[p];
                        // The choose-design callback reports whether a design was rewarded and
                        // picks the sound from ItemsCount read afterwards. If rewarded, a count of
                        // 20 plays JackPot and 21 plays NewDesignBought; if not rewarded,
                        // GrabReward plays.
                        products[s][p].SetData(model, data.GetProductMultiplier(store, model), () => {
                            bool rewarded = MainController.Instance.ChooseDesign(model);
                            SoundEffectsController.Instance.PlayEffect(rewarded ? (model.ItemsCount % 10 == 0 ? SoundEffectsTypes.JackPot : SoundEffectsTypes.NewDesignBought) : SoundEffectsTypes.GrabReward);
                            return rewarded;
                        }, () =>
                        {
                            model.Tap();
                        }, () =>
                        {
                            MainController.Instance.HireGenius(model);
                        }, () =>
                        {
                            MainController.Instance.ShowUpgradeInfo(model);
                        }, data.RealRemainingTime(model));
                    }
                }
            }
            Layout();
        }
        private void Layout(bool forceTransport=false)
        {
            if(OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport)
            {
                return;
            }
            isLandscape = OrientationChangeHandler.IsLandscape;
            for (int s = 0; s < products.Length; s++)
            {
                for (int p = 0; p < products[s].Length; p++)
                {
                    RectTransform transform = (RectTransform)products[s][p].transform;
                    // Placeholders are chosen by product index only, so the same product position
                    // in every store goes to the same slot.
                    transform.SetParent(OrientationChangeHandler.IsLandscape ? landscapePlaceholders[p] : portraitPlaceholders[p], false);
                }
            }

            // The two content roots are switched from separate orientation flags.
            landscapeContent.SetActive(OrientationChangeHandler.IsLandscape);
            portraitContent.SetActive(OrientationChangeHandler.IsPortrait);
        }
    }
}
