/*
 * Renders one product row: title, per-tap earnings, design and item counts, the add-design and tap
 * buttons, and a cooldown bar, and forwards clicks to callbacks. SetData passes the same model on
 * to the nested genius and upgrade views. It then stores the design and tap delegates that
 * ChooseDesign and Tap invoke, so it must be called before either. While the row is active, a
 * coroutine periodically shakes the icon of a tappable product, and Update pins several child
 * rects every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Game.Model;
using IntXLib;

namespace Game.UI
{
	public class ProductView : MonoBehaviour
	{
		[SerializeField] private UpgradeView upgradeView;
		[SerializeField] private GeniusView geniusView;

		[SerializeField] private Image icon;
		[SerializeField] private RectTransform addButtonPlaceholder;
		[SerializeField] private RectTransform iconPlaceholder;
		
		[SerializeField] private Button addButton;

        [SerializeField] private Button tapButton;
        [SerializeField] private GameObject premiumPriceMark;
        
        [SerializeField] private GameObject progressBar;
		[SerializeField] private GameObject upgradedLabel;
		[SerializeField] private Image progressFill;

		[SerializeField] private Text title;
		[SerializeField] private Text price;
		[SerializeField] private Text remainingTime;
		[SerializeField] private Text variants;
		[SerializeField] private Text items;
		[SerializeField] private Text upgradedText;
		
		[SerializeField] private string timeFormat = "<size=60><color=#ccc>in</color> tap</size> {0}";
		[SerializeField] private string idleFormat = "<size=60><color=#ccc>/</color> tap</size>";
		[SerializeField] private string priceFormat = "{0}";
		[SerializeField] private string variationsFormat = "{0} <size=60><color=#ccc>designs</color></size>";
		[SerializeField] private string itemsFormat = "{0} <size=60><color=#ccc>of</color></size> {1}";
		
		private Func<bool> onChooseDesign;
		private Action onTap;

		public RectTransform TutorialTarget { get { return addButton.GetComponent<RectTransform>(); } }

		public ProductView SetData (Product model, IntX productMultiplier, Func<bool> onChooseDesign, Action onTap, Action onHire, 
		                            Action onUpgrade, float realRemainingTime)
		{
			if (geniusView != null)
				geniusView.SetData(model, onHire);
			if (upgradeView != null)
				upgradeView.SetData(model, onUpgrade);
			
			title.text = model.name;
			// Per-tap earnings are the product's base coins times the multiplier passed in. With
			// no variations, the price, design and item texts are all blank.
			price.text = model.VariationCount == 0 ? string.Empty : string.Format(priceFormat, (model.CoinsPerTap * productMultiplier).GetShortNumber());
			if (variants != null)
				variants.text = model.VariationCount == 0 ? string.Empty : string.Format(variationsFormat, model.VariationCount);
			items.text = model.VariationCount == 0 ? string.Empty : string.Format(itemsFormat, model.ItemsCount, model.MaxItemsCount);
			icon.sprite = SpritePool.Get(model.upgraded > 0 ? model.spritePro : model.sprite);
			upgradedLabel.SetActive(MainController.Instance.gdd.UpgradedMark && model.upgraded > 0);
			upgradedText.text = "UPGRADED";
			this.name = model.name;
			
			this.onChooseDesign = onChooseDesign;
			this.onTap = onTap;

            // The first design that still has room decides how the add button looks.
            var design = model.designs.Find(d => d.items < d.maxItems);
            if (design != null)
            {
                // The button is interactable once any item is owned or the open design can be
                // bought. It is coloured active when buyable, default when only owned items enable
                // it, and inactive otherwise.
                addButton.interactable = (model.ItemsCount > 0 || design.CanPurchase);
                addButton.targetGraphic.color = addButton.interactable ?
                    design.CanPurchase ? NavigationController.Instance.productActiveColor : NavigationController.Instance.productDefaultColor
                    : NavigationController.Instance.productInactiveColor;
                premiumPriceMark.SetActive(design.creditsPrice > 0);
            }
            else
            {
                // Every design is full or the list is empty: the button stays clickable in the
                // default colour with no premium mark.
                addButton.interactable = true;
                addButton.targetGraphic.color = NavigationController.Instance.productDefaultColor;
                premiumPriceMark.SetActive(false);
            }
            
            progressBar.SetActive(model.Cooldown > 0);
            
            progressFill.color = NavigationController.Instance.productProgressFill;
            // The bar is empty while no cooldown runs; during one the fill is one minus Cooldown
            // over TapTime, so it grows as the cooldown shrinks.
            progressFill.fillAmount = model.Cooldown == 0 ? 0 : 1 - model.Cooldown / model.TapTime;
            
            // Taps need at least one variation and no running cooldown. The colour is inactive
            // without variations, the progress colour while cooling down or with a genius hired,
            // and active otherwise.
            tapButton.interactable = model.VariationCount > 0 && model.Cooldown == 0;
            tapButton.GetComponent<Graphic>().color = model.VariationCount <= 0 ? NavigationController.Instance.productInactiveColor : (model.Genius || model.Cooldown > 0 ? NavigationController.Instance.productProgressColor : NavigationController.Instance.productActiveColor);
            
            // During a cooldown the label shows the passed remaining time plus one; otherwise it
            // shows the idle text.
            if (model.Cooldown > 0)
                remainingTime.text = string.Format(timeFormat, (realRemainingTime + 1).GetShortTime());
            else
                remainingTime.text = idleFormat;
			return this;
		}

        IEnumerator Start()
        {
            while (true)
            {
                // Random.Range with integers excludes the maximum, so waits last 20 to 49 seconds;
                // the loop runs for the component's whole lifetime.
                yield return new WaitForSeconds(UnityEngine.Random.Range(20, 50));
                if (tapButton.interactable)
                    EffectsController.Instance.TransformEffect(icon.transform, EffectType.Shaking);
            }
        }
		
		public void ChooseDesign ()
		{
			// The delegate reports success, and only then does the row pulse and a money effect
			// appear at the add button's first child.
			if (onChooseDesign())
			{
				EffectsController.Instance.TransformEffect(this.transform, EffectType.Scalling);
				EffectsController.Instance.ShowMoneyClickEffect(addButton.transform.GetChild(0).position);
			}
		}
		
		public void Tap ()
		{
			onTap();
		}

        /// <summary>
        /// Offsets are reset every frame, overriding any other layout change: the tap button and
        /// add placeholder are inset 20 units from the right, and the icon placeholder is raised 15
        /// units from the bottom.
        /// </summary>
        private void Update()
        {
            ((RectTransform) tapButton.transform).offsetMin = Vector2.zero;
            ((RectTransform) tapButton.transform).offsetMax = new Vector2(-20, 0);
            addButtonPlaceholder.offsetMin = Vector2.zero;
            addButtonPlaceholder.offsetMax = new Vector2(-20, 0);
            iconPlaceholder.offsetMin = new Vector2(0, 15);
            iconPlaceholder.offsetMax = Vector2.zero;
        }

    }
}
