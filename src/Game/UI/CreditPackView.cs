/*
 * Shows a credit pack's amount and store price, each through the TextFormat format on its own
 * text, and forwards a purchase press with the pack's purchase id to the handler given to SetData.
 */
using Game.Model;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Game.UI {

    public class CreditPackView : MonoBehaviour
    {
        [SerializeField] private Text creditsValue;
        [SerializeField] private Text price;
        
        private Action onPurchase;

        // --------------------
        // API
        // --------------------
        public CreditPackView SetData(CreditPack creditModel, Action<string> onPurchase) {
            creditsValue.text = string.Format(creditsValue.GetComponent<TextFormat>().format, creditModel.credits);
            price.text = string.Format(price.GetComponent<TextFormat>().format, Purchaser.Instance.ProductPrice(creditModel.PurchaseId));

            this.onPurchase = () =>
            {
                onPurchase(creditModel.PurchaseId);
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
