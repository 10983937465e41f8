/*
 * Detail popup for a product's genius. Before the genius is hired it shows a hire button;
 * afterwards it shows the time and revenue upgrades with their effects and counts. SetData fills
 * every label from the product, enables each button from the product's Can properties and stores
 * three callbacks. The button handlers forward to those callbacks and do nothing until SetData has
 * set them.
 */
using Game.Model;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class GeniusInfoPopup : Screen
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text title;
        [SerializeField] private Text timeInfo;
        [SerializeField] private Text revenueInfo;
        [SerializeField] private Text timeUpgradeCount;
        [SerializeField] private Text revenueUpgradeCount;
        [SerializeField] private Button timeButton;
        [SerializeField] private Button revenueButton;
        [SerializeField] private Button hireButton;
        [SerializeField] private GameObject timeUpgrade;
        [SerializeField] private GameObject revenueUpgrade;
        [SerializeField] private GameObject hireContainer;
        [SerializeField] private string hireButtonFormat = "Hire ({0} coins)";
        [SerializeField] private string coinsButtonFormat = "Upgrade ({0} coins)";
        [SerializeField] private string upgradedFormat = "Upgraded {0} times";
        [SerializeField] private string timeInfoFormat = "Producing Time: -{0}%";
        [SerializeField] private string revenueInfoFormat = "Producing Revenue: +{0}%";

        public Transform TutorialTarget => hireButton.transform;

        private Action onHire;
        private Action onUpgradeTime;
        private Action onUpgradeRevenue;

        public void SetData(Product model, Action onHire, Action onUpgradeTime, Action onUpgradeRevenue)
        {
            icon.sprite = SpritePool.Get(model.geniusSprite);
            title.text = model.name;

            // The time multiplier is a fraction of the base time: 0.8 gives 100 - 80 = 20, shown
            // as -20%.
            timeInfo.text = string.Format(timeInfoFormat, 100 - (int)(model.currentGeniusTimeMultiplier * 100f)); 
            // Revenue is stored per million, so 1,500,000 is a factor of 1.5, about +50%. Factors
            // above 1000 are written through the short number formatter instead of as a whole
            // integer.
            if(model.currentGeniusRevenueMultiplierPerMillion * 1E-6f > 1000)
            {
                revenueInfo.text = string.Format(revenueInfoFormat, TextConverter.GetShortNumber((model.currentGeniusRevenueMultiplierPerMillion * 1E-6f) * 100 -100));
            }
            else
            {
                revenueInfo.text = string.Format(revenueInfoFormat, (int)(((int)model.currentGeniusRevenueMultiplierPerMillion * 1E-6f - 1) * 100f));
            }
            
            timeUpgradeCount.text = string.Format(upgradedFormat, model.geniusTimeUpgraded);
            revenueUpgradeCount.text = string.Format(upgradedFormat, model.geniusRevenueUpgraded);

            // Hiring and upgrading exclude each other: the hire section shows only without a
            // genius, and the upgrade sections only with one.
            hireContainer.SetActive(!model.Genius);
            timeUpgrade.SetActive(model.Genius);
            revenueUpgrade.SetActive(model.Genius);

            // Buttons stay visible but are disabled when the product's Can checks fail.
            hireButton.interactable = model.CanHireGenius;
            hireButton.GetComponentInChildren<Text>().text = string.Format(hireButtonFormat, TextConverter.GetShortNumber(model.geniusCoinsPrice));

            timeButton.interactable = model.CanUpgradeGeniusTime;
            timeButton.GetComponentInChildren<Text>().text = string.Format(coinsButtonFormat, TextConverter.GetShortNumber(model.currentGeniusTimeUpgradePrice));

            revenueButton.interactable = model.CanUpgradeGeniusRevenue;
            revenueButton.GetComponentInChildren<Text>().text = string.Format(coinsButtonFormat, TextConverter.GetShortNumber(model.currentGeniusRevenueUpgradePrice));

            this.onHire = onHire;
            this.onUpgradeTime = onUpgradeTime;
            this.onUpgradeRevenue = onUpgradeRevenue;
        }

        public void OnHire()
        {
            if (onHire == null) return;
            onHire();
        }

        public void OnUpgradeTime()
        {
            if (onUpgradeTime == null) return;
            onUpgradeTime();
        }

        public void OnUpgradeRevenue()
        {
            if (onUpgradeRevenue == null) return;
            onUpgradeRevenue();
        }
    }
}
