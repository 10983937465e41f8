/*
 * Drives the store through the game's own views. TestGame.Begin starts the game, Views collects
 * the pack views under a screen, and a purchase is paid when the test calls UnityPurchasing.Pay
 * with that pack's id. The asserts cover pack counts against the loaded data, credits, coins and
 * boost counts after each payment, the remove-ads button, and rewarded ads on a research timer.
 */
using System.Collections.Generic;
using Game.Model;
using Game.Model.Bindings;
using Game.UI;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        private static NavigationController Nav => TestGame.Navigation;

        /// <summary>The views of type T under the object, depth first.</summary>
        private static List<T> Views<T>(Transform parent, List<T> found = null)
        {
            found = found ?? new List<T>();
            foreach (Transform child in parent)
            {
                found.AddRange(child.GetComponents<T>());
                Views(child, found);
            }
            return found;
        }

        [Fact]
        public void TheStoreScreenGetsThePacksAndARefusedPurchaseChangesNothing()
        {
            TestGame.Reset();
            Data gdd = TestGame.Begin();
            Transform store = Nav.storeScreen.transform;
            Assert.Equal(gdd.creditPacks.Count, Views<CreditPackView>(store).Count);
            Assert.Equal(gdd.boostPacks.Count, Views<BoostPackView>(store).Count);
            Assert.Equal(gdd.carePacks.Count, Views<CarePackView>(store).Count);

            Nav.Show(Nav.storeScreen);
            Views<CreditPackView>(store)[0].Purchase();
            // Without a Pay call the purchase is declined: credits stay at 20 and the popup shows
            // the reason.
            Assert.Equal(20, (int)gdd.Credits);
            Assert.True(Nav.confirmationPopup.gameObject.activeSelf);
            Assert.Equal("The purchase failed: PaymentDeclined", Nav.confirmationPopup.transform.Find("message").GetComponent<Text>().text);
        }

        [Fact]
        public void PaidPurchasesDeliverThePacksAndRemoveAds()
        {
            TestGame.Reset();
            Data gdd = TestGame.Begin();
            Transform store = Nav.storeScreen.transform;
            PlayerPrefsInt doubles = gdd.boosts[0].count, triples = gdd.boosts[1].count;

            // Worked totals: the credit pack takes credits from 20 to 70. The boost pack leaves
            // credits alone and sets the first two boosts to 5 and 2. The care pack adds 100
            // credits, brings coins to 50025 and adds another 5 and 2.
            Views<CreditPackView>(store)[0].Purchase();
            UnityPurchasing.Pay(gdd.creditPacks[0].PurchaseId);
            Assert.Equal(70, (int)gdd.Credits);

            Views<BoostPackView>(store)[0].OnPurchaseReal();
            UnityPurchasing.Pay(gdd.boostPacks[0].PurchaseId);
            Assert.Equal(70, (int)gdd.Credits);
            Assert.Equal((5, 2), (doubles.Value, triples.Value));

            Views<CarePackView>(store)[0].Purchase();
            UnityPurchasing.Pay(gdd.carePacks[0].PurchaseId);
            Assert.Equal(170, (int)gdd.Credits);
            Assert.Equal(50025, (int)gdd.Coins);
            Assert.Equal((10, 4), (doubles.Value, triples.Value));

            Nav.Show(Nav.menuScreen);
            // The frames let the menu refresh, so the button reflects the ads state before and
            // after the remove-ads payment.
            TestGame.Frames(0.1f);
            Button removeAds = Nav.menuScreen.transform.Find("removeAdsButton").GetComponent<Button>();
            Assert.True(removeAds.interactable);
            Purchaser.Instance.PurchaseRemoveAds();
            UnityPurchasing.Pay("remove_ads");
            TestGame.Frames(0.1f);
            Assert.True(MainController.Instance.AdsRemoved);
            Assert.False(removeAds.interactable);
        }

        [Fact]
        public void ARewardedAdCutsAResearchTimerAndNoAdIsNeededOnceAdsAreRemoved()
        {
            TestGame.Reset();
            // Saved before Begin so the loaded research starts active with 1000 seconds left.
            PlayerPrefs.SetInt("Research[Fast Checkout].Active", 1);
            PlayerPrefs.SetFloat("Research[Fast Checkout].RemainingTime", 1000);
            Data gdd = TestGame.Begin();
            Research research = gdd.researches[0];
            int shown = 0;
            // Counts rewarded-ad events. It is removed before the asserts so that a failure cannot
            // leave it on the shared ad instance.
            System.EventHandler<Reward> count = (sender, reward) => shown++;
            RewardBasedVideoAd.Instance.OnAdRewarded += count;

            MainController.Instance.ChooseResearch(research);
            float before = research.RemainingTime;
            Nav.researchInfoPopup.OnShowAds();
            Assert.Equal(1, shown);
            Assert.Equal(before - gdd.AdsReducingTime, research.RemainingTime);

            Purchaser.Instance.PurchaseRemoveAds();
            UnityPurchasing.Pay("remove_ads");
            // Once ads are removed, this still cuts AdsReducingTime from the timer, but it raises
            // no reward event and the ad stays loaded.
            Nav.researchInfoPopup.OnShowAds();
            RewardBasedVideoAd.Instance.OnAdRewarded -= count;
            Assert.Equal(1, shown);
            Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
            Assert.Equal(before - 2 * gdd.AdsReducingTime, research.RemainingTime);
        }
    }
}
