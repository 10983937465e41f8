/*
 * Opens each screen or popup through the NavigationController, calls the handlers its buttons use,
 * and checks both the Data model and what the views show, including the refusal when coins,
 * credits or fans fall short. Start saves coins and credits before launch so the game reads them.
 * View shows a screen, runs one 0.02 s frame and reads the screen's private view array by
 * reflection. Shown, Text and Click find children by name, so renaming a child in the scene breaks
 * these tests.
 */
using System;
using System.Linq;
using System.Reflection;
using Game.Model;
using Game.UI;
using IntXLib;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The jobs of the screens and popups, clicked through their views into MainController, each
    /// with the refusal its check makes.
    /// </summary>
    public class ScreenJobTests
    {
        private static MainController Start(string coins, string credits)
        {
            PlayerPrefs.SetString("Coins", coins);
            PlayerPrefs.SetString("Credits", credits);
            return TestGame.Start();
        }

        private static T Get<T>(object o, string field)
        {
            // GetField returns null for a wrong name or a public field, so the call throws; the
            // cast also throws if the field has another type.
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Shows the screen, lets MainController refresh it and returns one of its views.</summary>
        private static T View<T>(Screen screen, string field, int index)
        {
            TestGame.Navigation.Show(screen);
            EngineLoop.RunFrame(0.02f);
            return Get<T[]>(screen, field)[index];
        }

        private static bool Shown(Component c, string child = null)
        {
            // activeSelf is the object's own flag, so a shown child under a hidden parent still
            // counts as shown.
            return (child == null ? c.transform : c.transform.Find(child)).gameObject.activeSelf;
        }

        private static string Text(Component c, string child)
        {
            return c.transform.Find(child).GetComponent<Text>().text;
        }

        private static void Click(Component c, string button)
        {
            // Invoking onClick runs the listeners without checking interactable, so any refusal
            // seen comes from the handler's own checks.
            c.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void GeniusPopupHiresAndUpgradesForCoinsAndRefusesWithoutThem()
        {
            TestGame.Reset();
            PlayerPrefs.SetInt("Product[Cupcakes].Design[0].Items", 1);
            Data gdd = Start("4999", "0").gdd;
            Product cupcakes = gdd.ActiveStore.products[0];
            GeniusInfoPopup popup = TestGame.Navigation.geniusInfoPopup;

            // Hiring from the genius screen's first view opens the info popup for cupcakes.
            View<GeniusView>(TestGame.Navigation.geniusScreen, "genius", 0).OnHire();
            Assert.True(Shown(popup));
            Assert.Equal("Cupcakes", Text(popup, "title"));
            // 4999 coins are too few to hire, so the product and coins stay as they were.
            popup.OnHire();
            Assert.False(cupcakes.Genius);
            Assert.Equal((IntX)4999, gdd.Coins);

            gdd.coins.Value = 15000;
            // 15,000 coins pay exactly for the hire, one time upgrade and one revenue upgrade,
            // leaving 0.
            popup.OnHire();
            popup.OnUpgradeTime();
            popup.OnUpgradeRevenue();
            Assert.True(cupcakes.Genius);
            Assert.Equal(1, (int)cupcakes.geniusTimeUpgraded);
            Assert.Equal(1, (int)cupcakes.geniusRevenueUpgraded);
            Assert.Equal((IntX)0, gdd.Coins);

            gdd.coins.Value = 14999;
            // With 14,999 neither second upgrade goes through: levels stay 1 and no coins are
            // spent.
            popup.OnUpgradeTime();
            popup.OnUpgradeRevenue();
            Assert.Equal(1, (int)cupcakes.geniusTimeUpgraded);
            Assert.Equal(1, (int)cupcakes.geniusRevenueUpgraded);
            Assert.Equal((IntX)14999, gdd.Coins);
        }

        [Fact]
        public void UpgradePopupUpgradesForItsPriceAndRefusesWithoutCoins()
        {
            TestGame.Reset();
            PlayerPrefs.SetInt("Product[Cupcakes].Design[0].Items", 1);
            Data gdd = Start("999", "0").gdd;
            Product cupcakes = gdd.ActiveStore.products[0];
            UpgradeInfoPopup popup = TestGame.Navigation.upgradeInfoPopup;

            View<UpgradeView>(TestGame.Navigation.upgradeScreen, "upgrades", 0).OnUpgrade();
            Assert.True(Shown(popup));
            // 999 coins are one short of the 1,000 the upgrade costs, as the next step shows.
            popup.OnUpgrade();
            Assert.Equal(0, (int)cupcakes.upgraded);
            Assert.Equal((IntX)999, gdd.Coins);

            gdd.coins.Value = 1000;
            popup.OnUpgrade();
            Assert.Equal(1, (int)cupcakes.upgraded);
            Assert.Equal((IntX)0, gdd.Coins);
            // A frame lets the popup refresh its label before the text is read.
            EngineLoop.RunFrame(0.02f);
            Assert.Equal("Upgraded 1 times", Text(popup, "revenueUpgradeCount"));
        }

        [Fact]
        public void BoostsActivateOneAtATimeAndPacksCostCredits()
        {
            TestGame.Reset();
            MainController main = Start("0", "20");
            Data gdd = main.gdd;
            Boost doubleSales = gdd.boosts[0], tripleSales = gdd.boosts[1], mega = gdd.boosts[2];

            // The test expects mega to be refused here; double sales then activates, using one of
            // its two.
            Assert.False(main.ActivateBoost(mega));
            Assert.True(main.ActivateBoost(doubleSales));
            Assert.True(doubleSales.Active);
            Assert.Equal(1, (int)doubleSales.count);
            // While double sales runs, triple sales is refused and keeps its count.
            Assert.False(main.ActivateBoost(tripleSales));
            Assert.False(tripleSales.Active);
            Assert.Equal(1, (int)tripleSales.count);

            BoostPackView starter = View<BoostPackView>(TestGame.Navigation.boostScreen, "boostPacks", 0);
            // The starter pack spends all 20 credits and adds three double and one triple boost (1
            // → 4, 1 → 2).
            starter.OnPurchaseCredits();
            Assert.Equal((IntX)0, gdd.Credits);
            Assert.Equal(4, (int)doubleSales.count);
            Assert.Equal(2, (int)tripleSales.count);

            starter.OnPurchaseCredits();
            // With no credits left the second buy only opens the not-enough popup.
            Assert.True(Shown(TestGame.Navigation.notEnoughPopup));
            Assert.Equal(4, (int)doubleSales.count);
        }

        [Fact]
        public void ExpansionBuysAfterConfirmingThenCutsTheTimerAndSwitches()
        {
            TestGame.Reset();
            Data gdd = Start("99999999", "20").gdd;
            Store gadgets = gdd.stores[2];
            NavigationController nav = TestGame.Navigation;
            ExpansionView view = View<ExpansionView>(nav.expansionScreen, "expansions", 2);

            // 99,999,999 coins are one short: confirming closes the question and the store stays
            // pending.
            view.OnPurchase();
            Click(nav.confirmationPopup, "firstButton");
            Assert.False(Shown(nav.confirmationPopup));
            Assert.True(gadgets.Pending);
            gdd.coins.Value = 100000000;
            view.OnPurchase();
            Click(nav.confirmationPopup, "firstButton");
            // With 100,000,000 coins the unlock starts and its 7200 s timer runs.
            Assert.True(gadgets.InProgress);
            Assert.Equal((IntX)0, gdd.Coins);
            Assert.Equal(7200f, gadgets.RemainingTime);

            ExpansionUnlockScreen unlock = nav.expansionUnlockScreen;
            Button[] cuts = Get<Button[]>(unlock, "reduceTimerButton");
            view.OnUnlockNow();
            Assert.True(Shown(unlock));
            // The first cut takes 900 s off for 5 credits and closes the screen.
            cuts[0].onClick.Invoke();
            Assert.False(Shown(unlock));
            Assert.Equal(6300f, gadgets.RemainingTime);
            Assert.Equal((IntX)15, gdd.Credits);
            view.OnUnlockNow();
            // The ad takes 300 s off; the second cut takes 3600 s for the last 15 credits.
            Click(unlock, "watchAdsButton");
            Assert.Equal(6000f, gadgets.RemainingTime);
            cuts[1].onClick.Invoke();
            Assert.Equal(2400f, gadgets.RemainingTime);
            Assert.Equal((IntX)0, gdd.Credits);

            view.OnUnlockNow();
            Click(unlock, "finishTimerButton");
            // Finishing needs credits: with none the not-enough popup opens, while 30 unlock the
            // store and leave 0.
            Assert.True(Shown(nav.notEnoughPopup));
            Assert.True(gadgets.InProgress);
            gdd.credits.Value = 30;
            view.OnUnlockNow();
            Click(unlock, "finishTimerButton");
            Assert.True(gadgets.Unlocked);
            Assert.Equal((IntX)0, gdd.Credits);

            view.OnChooseStore();
            // Choosing the unlocked store makes it active and closes the expansion screen.
            Assert.Same(gadgets, gdd.ActiveStore);
            Assert.False(Shown(nav.expansionScreen));
        }

        [Fact]
        public void RebrandAsksFirstAndNeedsTheFans()
        {
            TestGame.Reset();
            // 49,999,000,000 millionths are 49,999 fans, one short of the 50K needed.
            PlayerPrefs.SetString("Store[Bakery].FansPerMillion", "49999000000");
            Data gdd = Start("1000", "0").gdd;
            Store bakery = gdd.stores[0];
            ConfirmationPopup question = TestGame.Navigation.confirmationPopup;
            RebrandView view = View<RebrandView>(TestGame.Navigation.rebrandScreen, "rebrands", 0);

            view.OnRebrand();
            Assert.True(Shown(question));
            Assert.Contains("Bakery", Text(question, "message"));
            // The second button dismisses the question without rebranding.
            Click(question, "secondButton");
            Assert.False(Shown(question));
            view.OnRebrand();
            Click(question, "firstButton");
            // Confirming with too few fans changes neither the rebrand count nor the coins.
            Assert.Equal(0, (int)bakery.rebranded);
            Assert.Equal((IntX)1000, gdd.Coins);

            // 50K fans exactly read as 49999 (the millionths times 1e-6f, a little under 1e-6).
            bakery.fansPerMillion.Value = IntX.Parse("50001000000");
            view.OnRebrand();
            Click(question, "firstButton");
            Assert.Equal(1, (int)bakery.rebranded);
            Assert.Equal(1.5f, (float)bakery.rebrandRate);
            Assert.Equal((IntX)0, bakery.Fans);
            // 90% of the coins go: 1000 * 0.9f (a little under 0.9) truncates to 899.
            Assert.Equal((IntX)101, gdd.Coins);
        }

        [Fact]
        public void ResearchPopupStartsForCoinsOrUnlocksNowForCredits()
        {
            TestGame.Reset();
            Data gdd = Start("9999", "9").gdd;
            Research checkout = gdd.researches[0], adDeals = gdd.researches[1];
            ResearchInfoPopup popup = TestGame.Navigation.researchInfoPopup;

            View<ResearchView>(TestGame.Navigation.researchScreen, "researches", 0).OnChoose();
            Assert.True(Shown(popup));
            Assert.Equal(checkout.name, Text(popup, "title"));
            // 9999 coins are one short of checkout's 10,000: it stays pending.
            popup.OnPurchase();
            Assert.True(checkout.Pending);
            gdd.coins.Value = 10000;
            popup.OnPurchase();
            Assert.Equal((IntX)0, gdd.Coins);
            TestGame.Frames(1f, 0.5f);
            Assert.True(checkout.InProgress);
            // After one second of frames the 120 s research shows 119 s left.
            Assert.Equal(119f, gdd.RealRemainingTime(checkout), 3);

            View<ResearchView>(TestGame.Navigation.researchScreen, "researches", 1).OnChoose();
            popup.OnPurchaseNow();
            // The instant unlock needs 10 credits: 9 only open the not-enough popup, while 10
            // unlock it and leave 0.
            Assert.True(Shown(TestGame.Navigation.notEnoughPopup));
            Assert.True(adDeals.Pending);
            gdd.credits.Value = 10;
            popup.OnPurchaseNow();
            Assert.True(adDeals.Unlocked);
            Assert.Equal((IntX)0, gdd.Credits);
            // The ad time cut, 300 s in the expansion test, is now 375 s.
            Assert.Equal(375f, gdd.AdsReducingTime);
        }

        [Fact]
        public void AnUnlockedAchievementIsClaimedOnce()
        {
            TestGame.Reset();
            Data gdd = Start("0", "0").gdd;
            gdd.AddCoins(10000);
            Assert.True(gdd.achievements[0].Unlocked);

            AchievementView fortune = View<AchievementView>(TestGame.Navigation.achievementScreen, "achievements", 0);
            // The screen's text for 1,000 coins and one double-sales boost that lasts 300 s.
            Assert.Equal("1.00K coins, 1 - 2x boost 5m 0s", Text(fortune, "rewards"));
            Assert.True(Shown(fortune, "claimIcon"));
            fortune.Claim();
            // The second claim and the claim on the still-locked second achievement change
            // nothing: coins rise once by 1,000 and the boost count once to 3.
            fortune.Claim();
            View<AchievementView>(TestGame.Navigation.achievementScreen, "achievements", 1).Claim();
            Assert.True(gdd.achievements[0].Claimed);
            Assert.False(gdd.achievements[1].Claimed);
            Assert.Equal((IntX)11000, gdd.Coins);
            Assert.Equal(3, (int)gdd.boosts[0].count);
            EngineLoop.RunFrame(0.02f);
            // After a frame the view shows the unlocked icon.
            Assert.True(Shown(fortune, "unlockedIcon"));
        }

        /// <summary>Starts on the day after the last daily reward, with the rewards the screen shows.</summary>
        private static DailyRewardScreen StartDailyReward(string credits, out Data gdd, out int shownCredits)
        {
            TestGame.Reset();
            // The day stamp of yesterday's local date makes a reward due at start, so the daily
            // reward screen opens.
            PlayerPrefs.SetInt("LastDailyReward", Timestamp.ToDayStamp(DateTime.Now.AddDays(-1)));
            gdd = Start("25", credits).gdd;
            DailyRewardScreen screen = TestGame.Navigation.dailyRewardScreen;
            Assert.True(Shown(screen));
            Assert.Equal("$100", Text(screen, "coins"));
            // The test reads the credits the screen offers, between 5 and 25, and checks later
            // payouts against that number.
            shownCredits = int.Parse(Text(screen, "credits"));
            Assert.InRange(shownCredits, 5, 25);
            return screen;
        }

        private static void Spin(DailyRewardScreen screen, Data gdd)
        {
            screen.StartWheel();
            TestGame.Frames(5f);
            Assert.True(Shown(screen, "rewardsInfo"));
            // Boosts start at three in all (two double, one triple, as the boost test shows), so a
            // sum of 4 means the wheel gave one boost, tripled or not.
            Assert.Equal(4, gdd.boosts.Sum(b => (int)b.count));
            // After the spin no second reward is due that day.
            Assert.False(gdd.CanGiveDailyReward);
        }

        [Fact]
        public void DailyWheelGivesTheShownRewardAndTripleNeedsCredits()
        {
            DailyRewardScreen screen = StartDailyReward("9", out Data gdd, out int credits);

            screen.TripleReward();
            // 9 credits are too few to triple, so the premium button stays and the spin pays
            // plainly: 25 + 100 coins and 9 plus the shown credits.
            Assert.True(Shown(TestGame.Navigation.notEnoughPopup));
            Assert.True(Shown(screen, "premiumChanceButton"));
            Spin(screen, gdd);
            Assert.Equal((IntX)125, gdd.Coins);
            Assert.Equal((IntX)(9 + credits), gdd.Credits);
        }

        [Fact]
        public void PaidTripleTriplesTheDailyCoinsAndCredits()
        {
            DailyRewardScreen screen = StartDailyReward("30", out Data gdd, out int credits);

            screen.TripleReward();
            // Tripling costs 10 of the 30 credits and hides its button; the spin then pays 3 × 100
            // coins (25 → 325) and three times the shown credits.
            Assert.Equal((IntX)20, gdd.Credits);
            Assert.False(Shown(screen, "premiumChanceButton"));
            Spin(screen, gdd);
            Assert.Equal((IntX)325, gdd.Coins);
            Assert.Equal((IntX)(20 + 3 * credits), gdd.Credits);
        }
    }
}
