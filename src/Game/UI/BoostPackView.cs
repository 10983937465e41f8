/*
 * Shows one boost pack for sale: its credits price, its store price fetched from Purchaser by
 * purchase id, and up to boosts.Length boost slots with icon, count, rate and duration. The two
 * purchase buttons forward to the callbacks passed to SetData.
 */
using Game.Model;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Game.UI {

    public class BoostPackView : MonoBehaviour
    {
        [SerializeField] private Text realPrice;
        [SerializeField] private Text creditsPrice;
        [SerializeField] private GameObject[] boosts;
        [SerializeField] private Image[] boostIcons;
        [SerializeField] private Text[] boostCounts;
        [SerializeField] private Text[] boostFeatures;
        [SerializeField] private Text[] boostTime;

        private Action onPurchaseReal;
        private Action onPurchaseCredits;

        // --------------------
        // INTERNAL
        // --------------------
        [SerializeField] private string featureFormat = "<size=20>x</size>{0}";

        // --------------------
        // API
        // --------------------
        public BoostPackView SetData(BoostPack model, Action onPurchaseReal, Action onPurchaseCredits) {
            creditsPrice.text = model.creditsPrice.ToString();
            realPrice.text = Purchaser.Instance.ProductPrice(model.PurchaseId);
            for (int i = 0; i < boosts.Length; i++) {
                // Active/Inactive boosts
                foreach (Transform t in boosts[i].transform) t.gameObject.SetActive(i < model.boosts.Count);
                
                if (i < model.boosts.Count) {
                    boostIcons[i].sprite = SpritePool.Get(model.boosts[i].boost.sprite);
                    boostCounts[i].text = model.boosts[i].count.ToString();
                    // Example: rate 2 gives "<size=20>x</size>2", a small rich-text x before the
                    // number.
                    boostFeatures[i].text = string.Format(featureFormat, model.boosts[i].boost.rate);
                    boostTime[i].text = TextConverter.GetShortTime(model.boosts[i].boost.time);
                }
            }

            this.onPurchaseReal = onPurchaseReal;
            this.onPurchaseCredits = onPurchaseCredits;
            return this;
        }

        // --------------------
        // CALLBACKS
        // --------------------
        public void OnPurchaseReal() {
            onPurchaseReal();
        }

        public void OnPurchaseCredits() {
            onPurchaseCredits();
        }
    }

}
