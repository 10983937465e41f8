/*
 * Shows a product's upgrade option: the icon and title are dimmed until the product can be
 * upgraded, and a button is tinted by availability and runs the stored callback when clicked. Any
 * widget reference left unassigned is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Model;

namespace Game.UI
{
	public class UpgradeView : MonoBehaviour
	{
		[SerializeField] private string priceFormat = "{0} coins";

		[SerializeField] private Image icon;
		[SerializeField] private GameObject done;
		[SerializeField] private GameObject notDone;
		[SerializeField] private Text title;
		[SerializeField] private Button upgradeButton;
		[SerializeField] private string infoFormat;

		private Action onUpgrade;
		
		public UpgradeView SetData (Product model, Action onUpgrade)
		{
			// Half-alpha white marks an upgrade that is not yet available.
			if (title != null)
				title.color = model.CanUpgrade ? Color.white : new Color(1, 1, 1, 0.5f);
			if (icon != null)
			{
				icon.sprite = SpritePool.Get(model.spritePro);
				icon.color = model.CanUpgrade ? Color.white : new Color(1, 1, 1, 0.5f);
			}
            if (upgradeButton != null) {
				// The button is interactable once items are owned. Its colour is active when
				// CanUpgrade holds, default otherwise, and inactive without items.
				upgradeButton.interactable = model.ItemsCount > 0;
            	upgradeButton.GetComponent<Graphic>().color =
					model.ItemsCount > 0 ? model.CanUpgrade ? NavigationController.Instance.productActiveColor : NavigationController.Instance.productDefaultColor
					: NavigationController.Instance.productInactiveColor;
            }

            this.onUpgrade = onUpgrade;
			return this;
		}
		
		public void OnUpgrade ()
		{
			onUpgrade();
		}
	}
}
