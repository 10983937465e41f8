/*
 * Shows one product's designs in a scrolling carousel and lets the player buy the first design
 * that still has room for items. SetData stores the purchase callback and rebuilds one view per
 * design only when a different product arrives. Then, if the popup is active, it fills the title,
 * the research requirement, the design views, the price and the per-tap bonus. OnPurchase passes
 * the remembered product and design back to that callback.
 */
using Game.Model;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class ChooseDesignPopup : Screen
    {
        [SerializeField] private string titleFormat;
        [SerializeField] private DesignView designPrefab;
        [SerializeField] private GameObject emptyDesignPrefab;
        [SerializeField] private Text title;
        [SerializeField] private string requirementFormat = "Required research: {0}";
        [SerializeField] private Text requirement;
        [TextArea]
        [SerializeField] private string priceFormat = "Get for\n{0}";
        [SerializeField] private Text price;
        [SerializeField] private string featureFormat = "{0} per tap";
        [SerializeField] private Text feature;
        [SerializeField] private Color availableText;
        [SerializeField] private Color unavailableText;
        [SerializeField] private Button purchaseButton;
        [SerializeField] private GameObject fullHouse;
        [SerializeField] private ScrollableCarousel designContainer;

        public Transform TutorialTarget => purchaseButton.transform;

        private Product selectedProduct;
        private Design selectedDesign;
        private DesignView[] designs;
        private Action<Product, Design> onPurchase;

        private float spinTime;
        private int currentDesignIndex;
        /// <summary>
        /// Set after the first snap while the popup is shown, so later SetData refreshes keep the
        /// player's scroll position. OnEnable clears it, so each new opening centres on the chosen
        /// design again.
        /// </summary>
        private bool snapped;

        private void OnEnable()
        {
            spinTime = 0;
            snapped = false;
        }

        public void SetData(Product product, Action<Product, Design> onPurchase)
        {
            this.onPurchase = onPurchase;

            // Views are rebuilt only for a new product and reused when the same product is
            // refreshed. The design list of one product must therefore keep its length between
            // refreshes, because the loop below indexes both arrays by the same count.
            if (selectedProduct != product)
            {
                selectedProduct = product;
                foreach (Transform d in designContainer.transform)
                {
                    Destroy(d.gameObject);
                }
                designs = new DesignView[product.designs.Count];
                for (int d = 0; d < designs.Length; d++)
                {
                    designs[d] = Instantiate(designPrefab, designContainer.transform);
                }
            }

            // When the popup is hidden, the views are created but left unfilled; the next call
            // made while it is active fills them.
            if (!gameObject.activeInHierarchy) return;

            title.text = string.Format(titleFormat, product.name);

            // No requirement text is shown when the product has no research or that research is
            // already unlocked.
            if (product.RequiredResearch == null || product.RequiredResearch.Unlocked)
            {
                requirement.text = string.Empty;
            }
            else
            {
                requirement.text = string.Format(requirementFormat, product.requiredResearchName);
            }

            // Picks the first design whose items are below maxItems. For example, with
            // items/maxItems of 5/5, 2/5 and 0/5, index 1 is chosen. A result of null and -1 means
            // every design is full.
            selectedDesign = null;
            currentDesignIndex = -1;
            for (int d = 0; d < designs.Length; d++)
            {
                Design model = product.designs[d];
                if (selectedDesign == null && model.items < model.maxItems)
                {
                    selectedDesign = model;
                    currentDesignIndex = d;
                }
                designs[d].SetData(model, product.upgraded > 0);
            }
            if (selectedDesign != null)
            {
                if (!snapped)
                {
                    designContainer.SnapTo(currentDesignIndex, purchaseButton.transform.parent);
                    snapped = true;
                }
                purchaseButton.gameObject.SetActive(true);
                // A design with a positive credits price is priced in cereal bars; otherwise its
                // coin price is shown in full.
                price.text = string.Format(priceFormat, selectedDesign.CreditsPrice > 0 ? string.Format("{0} cereal bars", selectedDesign.CreditsPrice) : string.Format("{0} coins", TextConverter.GetFullNumber(selectedDesign.CoinsPrice)));
                feature.text = string.Format(featureFormat, TextConverter.GetShortNumber(selectedDesign.coinsBonus));
                fullHouse.SetActive(false);
            }
            else
            {
                // Every design is full, so the purchase button is hidden and the full-house notice
                // is shown instead.
                purchaseButton.gameObject.SetActive(false);
                fullHouse.SetActive(true);
            }

            // The button and both text colours follow CanPurchase, so a chosen design the player
            // can't afford is still shown, but greyed out and not clickable.
            purchaseButton.interactable = selectedDesign != null && selectedDesign.CanPurchase;
            price.color = purchaseButton.interactable ? availableText : unavailableText;
            feature.color = purchaseButton.interactable ? availableText : unavailableText;
        }

        public void OnPurchase()
        {
            // Does nothing until SetData has supplied a callback.
            if (onPurchase == null) return;
            onPurchase(selectedProduct, selectedDesign);
        }
    }
}
