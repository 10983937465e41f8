/*
 * Fills a purchase popup with one view per credit pack, plus a separate button for a single pack.
 * Every purchase path passes the product key to the caller's callback and then navigates back,
 * which closes the popup.
 */
namespace Game.UI
{
    using System.Collections.Generic;
    using Game.Model;
    using UnityEngine;
    using UnityEngine.UI;

    public class NotEnoughPopup : Game.Screen
    {
        [SerializeField]
        private Button justEnoughButton;

        [SerializeField]
        private CreditPackView creditPackPrefab;

        [SerializeField]
        private Transform itemsContainer;

        private CreditPackView[] credits;

        public void SetData(List<CreditPack> creditModels, System.Action<string> onPurchase)
        {
            // Views from an earlier call are destroyed first, so they don't pile up in the
            // container. The null check skips views Unity has already destroyed.
            if (this.credits != null)
            {
                foreach (CreditPackView credit in this.credits)
                {
                    if (credit != null)
                    {
                        Destroy(credit.gameObject);
                    }
                }
            }

            this.credits = new CreditPackView[creditModels.Count];
            for (int i = 0; i < credits.Length; i++)
            {
                CreditPack model = creditModels[i];
                // The callback first hands the key on to the caller and then goes back, so the
                // purchase starts before the popup closes.
                credits[i] = Instantiate(creditPackPrefab, itemsContainer).SetData(model, productKey =>
                {
                    onPurchase(productKey);
                    NavigationController.Instance.Back();
                });
            }
        }

        public void SetData(CreditPack justEnoughModel, System.Action<string> onPurchase)
        {
            // The button label is the store price for the pack's product, not a number taken from
            // the model.
            justEnoughButton.GetComponentInChildren<Text>().text = Purchaser.Instance.ProductPrice(justEnoughModel.PurchaseId);

            // Clearing first stops listeners from earlier calls from firing too. Listeners run in
            // the order they are added, so the purchase runs before Back.
            this.justEnoughButton.onClick.RemoveAllListeners();
            this.justEnoughButton.onClick.AddListener(() => onPurchase.Invoke(justEnoughModel.PurchaseId));
            this.justEnoughButton.onClick.AddListener(() => NavigationController.Instance.Back());
        }
    }
}
