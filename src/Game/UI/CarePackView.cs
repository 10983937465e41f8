/*
 * Shows one care pack: credits and coins as full numbers, plus a slot for each boost it contains,
 * and turns the purchase button into a call carrying the pack's purchase id.
 */
using Game.Model;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Game.UI {
    
    public class CarePackView : MonoBehaviour
    {
        [SerializeField] private Text creditValue;
        [SerializeField] private Text coinsValue;
        [SerializeField] private Image[] boostIcons;
        [SerializeField] private GameObject[] boostCount;
        [SerializeField] private Text[] boostFeatures;
        [SerializeField] private Text[] boostTime;
        
        private Action onPurchase;

        // --------------------
        // INTERNAL
        // --------------------
        [SerializeField] private string featureFormat = "<size=20>x</size>{0}";


        // --------------------
        // API
        // --------------------
        public CarePackView SetData(CarePack careModel, Action<string> onPurchase) {
            // Both amounts use the format string read from the TextFormat component on
            // creditValue.
            creditValue.text = string.Format(creditValue.GetComponent<TextFormat>().format, TextConverter.GetFullNumber(careModel.credits));
            coinsValue.text = string.Format(creditValue.GetComponent<TextFormat>().format, TextConverter.GetFullNumber(careModel.coins));
            // One slot per model boost, so each slot array needs at least that many entries; slots
            // are only switched on here, so unused ones keep their prefab state.
            for (int i = 0; i < careModel.boosts.Count; i++) {
                boostIcons[i].sprite = SpritePool.Get(careModel.boosts[i].boost.sprite);
                boostCount[i].GetComponentInChildren<Text>().text = careModel.boosts[i].count.ToString();
                boostCount[i].SetActive(true);
                boostFeatures[i].text = string.Format(featureFormat, careModel.boosts[i].boost.rate);
                boostFeatures[i].gameObject.SetActive(true);
                boostTime[i].text = TextConverter.GetShortTime(careModel.boosts[i].boost.time);
                boostTime[i].gameObject.SetActive(true);
            }

            // The closure captures the pack, so Purchase needs no argument and passes PurchaseId
            // to the handler.
            this.onPurchase = () =>
            {
                onPurchase(careModel.PurchaseId);
            };

            return this;
        }

        // --------------------
        // CALLBACKS
        // --------------------
        public void Purchase() {
            // Pressing before SetData does nothing.
            if (onPurchase != null) onPurchase();
        }
    }

}
