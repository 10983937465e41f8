/*
 * Popup for one product's upgrade: shows its icon, name, current revenue rate and upgrade count,
 * and an upgrade button whose label carries the next price in short form. OnUpgrade forwards a
 * press to the callback passed to SetData.
 */
using System;
using Game.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI {

    public class UpgradeInfoPopup : Screen
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text title;
        [SerializeField] private Text revenueInfo;
        [SerializeField] private Text revenueUpgradeCount;
        [SerializeField] private Button revenueButton;

        private Action onUpgrade;
        
        [SerializeField] private string coinsButtonFormat = "Upgrade ({0} coins)";
        [SerializeField] private string upgradedFormat = "Upgraded {0} times";
        [SerializeField] private string rateFormat = "Producing Revenue: X{0}";

        // --------------------
        // API
        // --------------------
        public void SetData(Product model, Action onUpgrade) {
            icon.sprite = SpritePool.Get(model.spritePro);
            title.text = model.name;
            revenueInfo.text = string.Format(rateFormat, model.CurrentUpgradeRate);
            revenueUpgradeCount.text = string.Format(upgradedFormat, model.upgraded);
            // The button can be pressed only while the product reports CanUpgrade.
            revenueButton.interactable = model.CanUpgrade;
            revenueButton.GetComponentInChildren<Text>().text = string.Format(coinsButtonFormat, TextConverter.GetShortNumber(model.currentUpgradePrice));

            this.onUpgrade = onUpgrade;
        }

        // --------------------
        // CALLBACKS
        // --------------------
        public void OnUpgrade() {
            // Presses before SetData are ignored.
            if (onUpgrade == null) return;
            onUpgrade();
        }
    }

}
