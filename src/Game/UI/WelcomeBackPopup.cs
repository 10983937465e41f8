/*
 * Popup that shows offline earnings and offers to boost them by watching an ad or spending premium
 * currency. SetData must come first. Continue runs its callback and hides the screen, while the
 * boost buttons only run theirs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using IntXLib;
using Game.UI;

namespace Game.UI
{
	public class WelcomeBackPopup : Screen
	{
		[SerializeField] private Text info;
		[SerializeField] private Text doubleInfo;
		[SerializeField] private Button adsButton;
		[SerializeField] private Button premiumButton;

		[TextArea, SerializeField] private string infoFormat = "You earned" + '\n' + "< color = \"green\" >${0}</color>";
		[TextArea, SerializeField] private string doubleInfoFormat = "{0} for Double Earnings" + '\n' + "(< color = \"#7FB3C9FF\" >${1}</color>)";
		
		private Action onContinue;
		private Action onShowAds;
		private Action onPremiumBoost;
		
		public void SetData (IntX coins, Action onContinue, Action onShowAds, Action onPremiumBoost, bool canWatchAds, bool canSpendPremium)
		{
			// Each unavailable option doubles the shown amount: 100 coins show 100 with both
			// options, 200 with one, and 400 with neither.
			info.text = string.Format(infoFormat, (coins * (canWatchAds ? 1 : 2) * (canSpendPremium ? 1 : 2)).GetFullNumber());
			var str = string.Empty;
			// The offered total is twice the coins when both options remain and four times when
			// only one does, so 100 coins offer 200 or 400. With no option the line is empty.
			if (canWatchAds && canSpendPremium) {
				str = string.Format(doubleInfoFormat, "Watch ad or spend 5 Cereal Bars", (coins * 2).GetFullNumber());
			} else if (canWatchAds || canSpendPremium) {
				str = string.Format(doubleInfoFormat, (canWatchAds ? "Watch ad" : "Spend 5 Cereal Bars"), (coins * 4).GetFullNumber());
			}
			doubleInfo.text = str;
			// The label reads Free when ads have been removed.
			adsButton.GetComponentInChildren<Text>().text = MainController.Instance.AdsRemoved ? "Free" : "Watch Ad";
			adsButton.interactable = canWatchAds;
			premiumButton.interactable = canSpendPremium;
			this.onContinue = onContinue;
			this.onShowAds = onShowAds;
			this.onPremiumBoost = onPremiumBoost;
		}
		
		public void Continue ()
		{
			onContinue();
			this.Hide();
		}
		
		public void WatchAds ()
		{
			onShowAds();
		}

		public void OnPremiumBoost ()
		{
			onPremiumBoost();
		}
	}
}
