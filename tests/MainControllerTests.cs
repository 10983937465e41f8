/*
 * Drives the whole game through TestGame, the NavigationController and the screen views, checking
 * that taps, purchases, the welcome-back popup, quitting and restarting, research notifications
 * and the follow-us badge change both the Data model and what the UI shows. Each test calls
 * TestGame.Reset, writes saved values into PlayerPrefs and only then starts the game, so the start
 * reads those values. TestGame.Frames advances time so sales and timers can finish.
 */
using System;
using Game.Model;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MainControllerTests
    {
        private static NavigationController Nav => TestGame.Navigation;

        private static Data Gdd => MainController.Instance.gdd;

        /// <summary>
        /// Index 0 is the cupcakes row, as the customization popup's title shows in the purchase
        /// test.
        /// </summary>
        private static ProductView Row(int product) => Nav.mainScreen.products[0][product];

        /// <summary>
        /// Transform.Find returns null for a missing child, so a renamed child makes this throw and
        /// fails the test at the lookup.
        /// </summary>
        private static T Child<T>(Component view, string name) => view.transform.Find(name).GetComponent<T>();

        /// <summary>
        /// Saves the item count of one cupcakes design under the key the game reads at start, so a
        /// test begins owning items without paying for them.
        /// </summary>
        private static void Items(int design, int items) => PlayerPrefs.SetInt("Product[Cupcakes].Design[" + design + "].Items", items);

        [Fact]
        public void ATapPaysOnceAfterItsTapTime()
        {
            TestGame.Reset();
            Items(0, 1);
            Data gdd = TestGame.Begin();

            // The game starts with 25 coins and one item; the second tap at 1 s falls inside the
            // running sale, so nothing is paid yet and the tap button is disabled.
            Row(0).Tap();
            TestGame.Frames(1f);
            Row(0).Tap();
            Assert.Equal(25, (int)gdd.Coins);
            Assert.False(Child<Button>(Row(0), "tapButton").interactable);

            // By 2.2 s the one sale has finished and paid 10 (25 → 35); the extra tap paid nothing
            // and the button is usable again.
            TestGame.Frames(1.2f);
            Assert.Equal(35, (int)gdd.Coins);
            Assert.True(Child<Button>(Row(0), "tapButton").interactable);
        }

        [Fact]
        public void TheFirstItemIsBoughtInThePopupAndTheNextOneAtOnce()
        {
            TestGame.Reset();
            PlayerPrefs.SetString("Coins", "50");
            Data gdd = TestGame.Begin();
            Product cupcakes = gdd.ActiveStore.products[0];

            // With no item owned, ChooseDesign opens the design popup instead of buying; its
            // purchase takes 25 of the 50 coins and opens the customization popup for that
            // product.
            Row(0).ChooseDesign();
            Assert.True(Nav.chooseDesignPopup.gameObject.activeSelf);
            Nav.chooseDesignPopup.OnPurchase();
            Assert.Equal(1, cupcakes.ItemsCount);
            Assert.Equal(25, (int)gdd.Coins);
            Assert.True(Nav.designCustomizationPopup.gameObject.activeSelf);
            Assert.Equal("Cupcakes", Child<Text>(Nav.designCustomizationPopup, "title").text);
            Nav.designCustomizationPopup.OnFinish();
            Assert.False(Nav.designCustomizationPopup.gameObject.activeSelf);
            Nav.Back();

            // With an item owned, the same call buys the next one straight away for another 25 (25
            // → 0) and opens neither popup.
            Row(0).ChooseDesign();
            Assert.Equal(2, cupcakes.ItemsCount);
            Assert.Equal(0, (int)gdd.Coins);
            Assert.False(Nav.chooseDesignPopup.gameObject.activeSelf);
            Assert.False(Nav.designCustomizationPopup.gameObject.activeSelf);
        }

        [Fact]
        public void ABuyIsRefusedForWantOfCoinsOrCredits()
        {
            TestGame.Reset();
            PlayerPrefs.SetString("Coins", "10");
            Items(0, 1);
            Data gdd = TestGame.Begin();
            Product cupcakes = gdd.ActiveStore.products[0];

            // Ten coins are short of the 25 price: the button is disabled, and calling the handler
            // anyway leaves items, coins and popups as they were.
            Row(0).ChooseDesign();
            Assert.False(Child<Button>(Nav.chooseDesignPopup, "purchaseButton").interactable);
            Nav.chooseDesignPopup.OnPurchase();
            Assert.Equal(1, cupcakes.ItemsCount);
            Assert.Equal(10, (int)gdd.Coins);
            Assert.False(Nav.designCustomizationPopup.gameObject.activeSelf);

            // Coins are plentiful here, yet with twenty items owned and 2 credits the buy takes
            // nothing and opens the not-enough popup, which lists one entry per credit pack.
            TestGame.Reset();
            PlayerPrefs.SetString("Coins", "100000");
            PlayerPrefs.SetString("Credits", "2");
            Items(0, 10);
            Items(1, 10);
            gdd = TestGame.Begin();
            Row(0).ChooseDesign();
            Nav.chooseDesignPopup.OnPurchase();
            Assert.Equal(20, gdd.ActiveStore.products[0].ItemsCount);
            Assert.Equal(100000, (int)gdd.Coins);
            Assert.Equal(2, (int)gdd.Credits);
            Assert.True(Nav.notEnoughPopup.gameObject.activeSelf);
            Assert.Equal(gdd.creditPacks.Count, Child<Transform>(Nav.notEnoughPopup, "itemsContainer").childCount);
        }

        /// <summary>
        /// Saves a close time 3600 timestamp units before now, 100 offline coins for the bakery and
        /// the given credits, then starts the game so it opens the welcome-back popup.
        /// </summary>
        private static WelcomeBackPopup ComeBackWith(string credits)
        {
            PlayerPrefs.SetInt("LastCloseGameTime", Timestamp.ToTimestamp(DateTime.UtcNow) - 3600);
            PlayerPrefs.SetString("Store[Bakery].BackgroundCoins", "100");
            PlayerPrefs.SetString("Credits", credits);
            TestGame.Start();
            return Nav.welcomeBackPopup;
        }

        [Fact]
        public void WelcomeBackPaysTheOfflineCoinsOnceDoubledByAdOrCredits()
        {
            TestGame.Reset();
            // Continue pays the 100 saved coins once (25 + 100 = 125), empties the store's offline
            // coins and closes the popup.
            WelcomeBackPopup popup = ComeBackWith("20");
            Assert.True(popup.gameObject.activeSelf);
            popup.Continue();
            Assert.Equal(125, (int)Gdd.Coins);
            Assert.Equal(0, (int)Gdd.stores[0].offlineCoins.Value);
            Assert.False(popup.gameObject.activeSelf);

            TestGame.Reset();
            popup = ComeBackWith("20");
            // Each case resets first, so payouts start again from 25; the ad doubles the payout:
            // 25 + 200 = 225.
            popup.WatchAds();
            Assert.Equal(225, (int)Gdd.Coins);
            Assert.False(popup.gameObject.activeSelf);

            TestGame.Reset();
            popup = ComeBackWith("20");
            // The premium boost doubles it the same way and takes 5 of the 20 credits.
            popup.OnPremiumBoost();
            Assert.Equal(225, (int)Gdd.Coins);
            Assert.Equal(15, (int)Gdd.Credits);
            Assert.False(popup.gameObject.activeSelf);

            TestGame.Reset();
            // With 4 credits, below that price, nothing is paid, coins stay 25 and the not-enough
            // popup opens.
            popup = ComeBackWith("4");
            popup.OnPremiumBoost();
            Assert.Equal(25, (int)Gdd.Coins);
            Assert.Equal(4, (int)Gdd.Credits);
            Assert.True(Nav.notEnoughPopup.gameObject.activeSelf);
        }

        [Fact]
        public void QuitSavesTheGameAndTheNextStartContinuesIt()
        {
            TestGame.Reset();
            Data gdd = TestGame.Begin();
            // The first design spends all 25 starting coins; one tap and 2.2 s of frames bring one
            // sale of 10.
            Row(0).ChooseDesign();
            Nav.chooseDesignPopup.OnPurchase();
            Nav.designCustomizationPopup.OnFinish();
            Row(0).Tap();
            TestGame.Frames(2.2f);
            Assert.Equal(10, (int)gdd.Coins);

            // Quit writes the close time and Begin restarts from PlayerPrefs; the coins, the item,
            // the coin label and a closed welcome-back popup show the state came back as saved.
            EngineLoop.Quit();
            Assert.True(PlayerPrefs.GetInt("LastCloseGameTime") > 0);
            gdd = TestGame.Begin();
            Assert.Equal(10, (int)gdd.Coins);
            Assert.Equal(1, gdd.ActiveStore.products[0].ItemsCount);
            Assert.Equal("10", Child<Text>(Nav.mainScreen, "coins").text);
            Assert.False(Nav.welcomeBackPopup.gameObject.activeSelf);
        }

        [Fact]
        public void ACompletedResearchNotifiesAndTheTapOpensTheResearchScreen()
        {
            TestGame.Reset();
            // Seeds a running research with half a second left, so 0.5 s of frames completes it
            // and raises the notification.
            PlayerPrefs.SetInt("Research[Fast Checkout].Active", 1);
            PlayerPrefs.SetFloat("Research[Fast Checkout].RemainingTime", 0.5f);
            TestGame.Begin();
            TestGame.Frames(0.5f);

            Assert.Equal("Research Fast Checkout is complete!", Child<Text>(Nav.notificationPopup, "message").text);
            Assert.False(Nav.researchScreen.gameObject.activeSelf);
            Nav.notificationPopup.Tap();
            Assert.True(Nav.researchScreen.gameObject.activeSelf);
        }

        [Fact]
        public void FollowUsTurnsTheMenuBadgeOff()
        {
            TestGame.Reset();
            Data gdd = TestGame.Begin();
            Nav.Show(Nav.menuScreen);
            // Frames after Show and after FollowUs let the menu refresh the badge before it is
            // read.
            TestGame.Frames(0.1f);
            GameObject badge = Nav.menuScreen.transform.Find("followUsReward").gameObject;
            Assert.True(badge.activeSelf);

            MainController.Instance.FollowUs();
            TestGame.Frames(0.1f);
            Assert.True(gdd.followUs);
            Assert.False(badge.activeSelf);
        }
    }
}
