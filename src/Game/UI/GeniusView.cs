/*
 * Fills a genius panel from a Product and routes its purchase button to a hire callback. SetData
 * must run before OnHire, because OnHire invokes the stored delegate. It returns the view so calls
 * can be chained, and it can be repeated on every refresh since each widget's state is reassigned
 * from the model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IntXLib;
using Game.Model;

namespace Game.UI
{
	public class GeniusView : MonoBehaviour
	{
		[SerializeField] private Text title;
		[SerializeField] private Image icon;
		[SerializeField] private GameObject hired;
		[SerializeField] private GameObject notHired;
		[SerializeField] private GameObject upgradeGeniusButton;
		[SerializeField] private Text priceText;
		[SerializeField] private Button purchase;
		[SerializeField] private string buttonFormat;

		private Action onHire;

		public Transform TutorialTarget { get { return purchase.transform; } }

		public GeniusView SetData (Product model, Action onHire)
		{
			if (title != null)
				title.text = model.name;
			// The sprite is fetched from the pool only when its name differs from the model's, so
			// repeated refreshes keep the current sprite.
			if (icon.sprite.name != model.geniusSprite)
				icon.sprite = SpritePool.Get(model.geniusSprite);
			// Half alpha marks a product with no items yet.
			icon.color = icon.color.WithAlpha(model.ItemsCount > 0 ? 1f : 0.5f);
			if (priceText != null)
				priceText.text = string.Format(buttonFormat, model.geniusCoinsPrice.GetShortNumber());
			purchase.gameObject.SetActive(!model.Genius);
			purchase.interactable = model.ItemsCount > 0;
			// The colour is inactive with no items; otherwise it is active when a genius can be
			// hired and default when not.
			purchase.targetGraphic.color = purchase.interactable ?
				model.CanHireGenius ? NavigationController.Instance.productActiveColor : NavigationController.Instance.productDefaultColor
				: NavigationController.Instance.productInactiveColor;

			hired.GetComponent<Button>().interactable = model.ItemsCount > 0;
			hired.GetComponent<Graphic>().color = model.ItemsCount > 0 ?
				NavigationController.Instance.productActiveColor : NavigationController.Instance.productInactiveColor;
			hired.GetComponentInChildren<Text>().text = model.ItemsCount > 0 ? "GENIUS" : string.Empty;
			// The hired object is configured and then always hidden.
			hired.SetActive(false);

			upgradeGeniusButton.gameObject.SetActive(model.Genius);
			upgradeGeniusButton.GetComponent<Button>().interactable = true;
			// The button is highlighted when either the revenue upgrade or the time upgrade is
			// available.
			upgradeGeniusButton.GetComponent<Button>().targetGraphic.color =
				model.CanUpgradeGeniusRevenue || model.CanUpgradeGeniusTime ? NavigationController.Instance.productActiveColor : NavigationController.Instance.productDefaultColor;
			
			this.onHire = onHire;
			return this;
		}

		public void OnHire ()
		{
			onHire();
		}
	}
}
