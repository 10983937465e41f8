/*
 * Checks the rules of the Data model by calling it directly: the imported sheets, sales and their
 * timing, geniuses, boosts, researches, store unlocks, offline earnings, fans and rebrands,
 * purchase checks and achievements. Each test resets, may seed coins in PlayerPrefs, starts once
 * and then calls Step or InactiveStep with exact seconds, so each expected amount can be worked
 * out by hand. Amounts are IntX, and several expectations carry the rounding of float factors,
 * which the comments trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Model;
using IntXLib;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The model's rules, on the Data that MainController starts.</summary>
    public class ModelTests
    {
        // No frame runs after the first: only the test steps the model.
        private static Data Start(string coins = null)
        {
            // A null argument keeps the imported starting coins, 25; otherwise the saved string
            // replaces them before start.
            if (coins != null) PlayerPrefs.SetString("Coins", coins);
            return TestGame.Start().gdd;
        }

        /// <summary>The first product with its first design bought, and its genius hired if asked.</summary>
        private static Product SellCupcakes(Data gdd, bool genius)
        {
            Product cupcakes = gdd.ActiveStore.products[0];
            // Buying design 0 costs 25 and gives the product its first item; the genius, if asked,
            // then sells it without taps.
            gdd.Purchase(cupcakes.designs[0]);
            if (genius) gdd.HireGenius(cupcakes);
            return cupcakes;
        }

        [Fact]
        public void ImportReadsEveryWorksheetOfTheDataFolder()
        {
            TestGame.Reset();
            Data gdd = TestGame.LoadData();

            Assert.Equal(300f, gdd.welcomeBackTimeout);
            Assert.Equal((IntX)25, gdd.Coins);
            Assert.Equal(new[] { 2L, 3L, 10L }, gdd.boosts.Select(b => b.rate));
            Assert.Equal(new[] { "Double Sales", "Triple Sales" }, gdd.boostPacks[0].boostNames);
            Assert.Equal(new[] { 3, 1 }, gdd.boostPacks[0].boostCounts);
            Research logistics = gdd.researches[3];
            Assert.Equal(ResearchType.GeneralTime, logistics.type);
            Assert.Equal("Better Prices", logistics.requiredResearchName);

            Assert.Equal(new[] { "Bakery", "Boutique", "Gadget Shop" }, gdd.stores.Select(s => s.name));
            Assert.True(gdd.stores[0].active.Value);
            Assert.False(gdd.stores[2].active.Value);
            Assert.Equal(7200f, gdd.stores[2].unlockTime);
            Assert.Equal(new[] { "Cupcakes", "Bread", "Cakes", "Pies" }, gdd.stores[0].products.Select(p => p.name));
            Assert.Equal(new[] { 3, 3, 2, 3 }, gdd.stores[0].products.Select(p => p.designs.Count));
            Design gold = gdd.stores[0].products[0].designs[2];
            // Gold's six values in one array, in order coins price, credits price, coins bonus,
            // fans, tap time, max items, so one mismatch shows them all.
            Assert.Equal(new object[] { (IntX)5000, (IntX)5, (IntX)250, 5L, 1.5f, 5 },
                new object[] { gold.coinsPrice, gold.creditsPrice, gold.coinsBonus, gold.fans, gold.tapTime, gold.maxItems });
            Assert.Equal("Logistics", gdd.stores[2].products[2].requiredResearchName);
        }

        [Fact]
        public void AGeniusSellsWithoutTapsAndItsUpgradesPayMore()
        {
            TestGame.Reset();
            Data gdd = Start("1000000");
            Product cupcakes = SellCupcakes(gdd, true);
            IntX coins = gdd.Coins;

            // 5 s of 2 s sales: one at once, two more, 1 s left on the next.
            gdd.Step(5f);
            Assert.Equal(coins + 30, gdd.Coins);
            Assert.Equal(1f, cupcakes.Cooldown);
            // A tap while the genius's sale runs does nothing: the cooldown stays at 1.
            cupcakes.Tap();
            Assert.Equal(1f, cupcakes.Cooldown);

            // The revenue upgrade raises a sale from 10 to 12; the 1 s step finishes the sale that
            // had 1 s left.
            gdd.UpgradeGeniusRevenue(cupcakes);
            coins = gdd.Coins;
            gdd.Step(1f);
            Assert.Equal(coins + 12, gdd.Coins);

            Product bread = gdd.ActiveStore.products[1];
            gdd.HireGenius(bread);
            // Bread owns no design; the test expects its set cooldown to be gone after 2 s, and
            // the 12 coins match one more upgraded cupcakes sale.
            bread.SetCooldown(3f);
            coins = gdd.Coins;
            gdd.Step(2f);
            Assert.Equal(0f, bread.Cooldown);
            Assert.Equal(coins + 12, gdd.Coins);
        }

        [Fact]
        public void ABoostMultipliesSalesUntilItsTimerRunsOutMidStep()
        {
            TestGame.Reset();
            Data gdd = Start();
            Product cupcakes = SellCupcakes(gdd, false);
            Boost boost = gdd.boosts[0];
            gdd.ActivateBoost(boost);
            Assert.Equal(1, (int)boost.count);

            cupcakes.Tap();
            gdd.Step(2f);
            // One 2 s sale of 10 at rate 2 pays 20.
            Assert.Equal((IntX)2, gdd.BoostsRate);
            Assert.Equal((IntX)20, gdd.Coins);

            gdd.Step(297f);
            // 2 s and 297 s leave 1 s, so this boost lasts 300 s.
            Assert.Equal(1f, boost.RemainingTime);
            // The boost ends after 1 s; the sale 1 s later is paid at the plain rate.
            cupcakes.Tap();
            gdd.Step(2f);
            Assert.False(boost.Active);
            Assert.Equal((IntX)30, gdd.Coins);
        }

        [Fact]
        public void UnlockedResearchesChangeRevenueAndTimes()
        {
            TestGame.Reset();
            Data gdd = Start("2000000");
            Product cupcakes = SellCupcakes(gdd, false);
            IntX coins = gdd.Coins;

            // Each PurchaseInstantly here passes 0 credits and the research unlocks at once, so
            // its effect applies without waiting.
            gdd.PurchaseInstantly(gdd.researches[2], 0); // SaleRevenue 15%
            cupcakes.Tap();
            gdd.Step(2f);
            // A sale of 10 raised 15% is 11.5, truncated to 11.
            Assert.Equal(coins + 11, gdd.Coins);

            cupcakes.Tap();
            gdd.Step(1.9f);
            Assert.Equal(0.1f, cupcakes.Cooldown, 4);
            // The last 0.1 s finishes the second sale: 22 so far.
            gdd.Step(0.2f);
            gdd.PurchaseInstantly(gdd.researches[0], 0); // SaleTime 10%
            cupcakes.Tap();
            // The 10% sale-time cut applies to the sale just started: 2 s × 0.9 = 1.8 s.
            Assert.Equal(1.8f, gdd.RealRemainingTime(cupcakes), 4);
            gdd.Step(1.9f);
            // So 1.9 s covers the third sale of 11: 33 in all.
            Assert.Equal(coins + 33, gdd.Coins);

            gdd.PurchaseInstantly(gdd.researches[3], 0); // GeneralTime 10%
            Store boutique = gdd.stores[1];
            gdd.Purchase(boutique);
            gdd.Step(900f);
            // RealRemainingTime applies the 10% general cut to the stored timer: 800 × 0.9 = 720.
            Assert.Equal(800f, boutique.RemainingTime, 1);
            Assert.Equal(720f, gdd.RealRemainingTime(boutique), 1);
        }

        [Fact]
        public void ResearchAndStoreTimersCallBackOnceWhenTheyEnd()
        {
            TestGame.Reset();
            Data gdd = Start("2000000");
            Product cupcakes = SellCupcakes(gdd, true);
            var done = new List<string>();
            // The callbacks log names in the order they fire, so a second call for the same timer
            // would show as an extra entry.
            gdd.onResearchCompleted = r => done.Add(r.name);
            gdd.onStoreUnlocked = s => done.Add(s.name);

            Research checkout = gdd.researches[0];
            gdd.Purchase(checkout);
            gdd.Step(200f);
            // Fast Checkout runs 120 s, as the purchase test shows, and is reported once though
            // the step lasts 200 s.
            Assert.Equal(new[] { "Fast Checkout" }, done);
            // The step stops at 120 s; the other 80 s sell 10% faster: 88.9 s of 2 s sales.
            Assert.Equal(2 - 0.889f, cupcakes.Cooldown, 3);
            Assert.Equal((IntX)1, gdd.achievementProgress[AchievementType.Research].Value);

            Store boutique = gdd.stores[1];
            gdd.Purchase(boutique);
            gdd.Step(1000f);
            Assert.True(boutique.InProgress);
            // A second 1000 s and one more second later the unlock has been reported once, after
            // the research.
            gdd.Step(1000f);
            gdd.Step(1f);
            Assert.Equal(new[] { "Fast Checkout", "Boutique" }, done);
            Assert.Equal((IntX)1, gdd.achievementProgress[AchievementType.Store].Value);
        }

        [Fact]
        public void AnotherUnlockedStoreEarnsOfflineCoinsInTurn()
        {
            TestGame.Reset();
            Data gdd = Start("10000000");
            Store boutique = gdd.stores[1];
            // The boutique unlocks at once, yet the bakery stays the active store, so the
            // boutique's sales go to its offline coins and Coins stays the same.
            gdd.PurchaseInstantly(boutique, 0);
            Product shirts = boutique.products[0];
            gdd.Purchase(shirts.designs[0]);
            IntX coins = gdd.Coins;

            // Three stores: the Boutique runs every third step, for three steps' time (a 3 s sale).
            for (int i = 0; i < 6; i++)
            {
                // One tap a second; taps during the running 3 s sale do nothing.
                shirts.Tap();
                gdd.Step(1f);
            }
            // Two sales of 5K × (1,000,000 + 5000) × 1e-6f (a hair under 1e-6), truncated.
            Assert.Equal((IntX)(2 * 5024), boutique.offlineCoins.Value);
            Assert.Equal(coins, gdd.Coins);
        }

        [Fact]
        public void InactiveStepEarnsOfflineCoinsOnlyAfterTheTimeout()
        {
            TestGame.Reset();
            Data gdd = Start("1000000");
            Product cupcakes = SellCupcakes(gdd, true);
            IntX coins = gdd.Coins;
            // Times here are plain numbers the test passes; 1000 is the registered moment the
            // inactive steps count from.
            gdd.RegisterCurrentTime(1000);

            gdd.InactiveStep(1299);
            // 1299 is 299 after it, under the 300 s timeout: nothing is earned and the cooldown is
            // still 0.
            Assert.Equal((IntX)0, gdd.ActiveStore.offlineCoins.Value);
            Assert.Equal(0f, cupcakes.Cooldown);

            // 300 s: 151 sales of 10 coins, × 1.005.
            gdd.InactiveStep(1300);
            Assert.Equal((IntX)1517, gdd.ActiveStore.offlineCoins.Value);
            // Offline earnings stay apart from Coins until they are paid out.
            Assert.Equal(coins, gdd.Coins);
        }

        [Fact]
        public void OwnedDesignsBringFansThatSignalARebrandOnce()
        {
            TestGame.Reset();
            Data gdd = Start();
            Store bakery = gdd.ActiveStore;
            gdd.Purchase(bakery.products[0].designs[0]);
            int signals = 0;
            gdd.onStoreReadyToRebrand = () => signals++;

            gdd.Step(10f);
            // Ten seconds give 10,000,000 millionths, that is ten fans, one a second.
            Assert.Equal((IntX)10000000, bakery.fansPerMillion.Value);

            // 49,990 fans; 20 s at one fan a second bring 50,010, past the 50K needed.
            bakery.fansPerMillion.Value = 49990000000L;
            gdd.Step(20f);
            Assert.True(bakery.CanRebrand);
            gdd.Step(1f);
            // Across both steps the signal came once, not on each step the store could rebrand.
            Assert.Equal(1, signals);

            bakery.fansPerMillion.Value = 0;
            bakery.rebranded.Value = 1;
            gdd.Step(10f);
            // After one rebrand the same 10 s give 15 fans instead of 10, in line with a 1.5
            // rebrand rate.
            Assert.Equal((IntX)15000000, bakery.fansPerMillion.Value);
        }

        [Fact]
        public void RebrandRaisesTheRateResetsTheStoreAndCutsTheCoins()
        {
            TestGame.Reset();
            Data gdd = Start("1000000");
            Store bakery = gdd.ActiveStore;
            Product cupcakes = bakery.products[0];
            // The store is given two designs, a product upgrade, a genius with its time upgrade
            // and one second of selling, so the rebrand has each of these to reset.
            gdd.Purchase(cupcakes.designs[0]);
            gdd.Purchase(cupcakes.designs[1]);
            gdd.UpgradeProduct(cupcakes);
            gdd.HireGenius(cupcakes);
            gdd.UpgradeGeniusTime(cupcakes);
            gdd.Step(1f);
            bakery.fansPerMillion.Value = 100001000000L; // twice the 50K required
            gdd.coins.Value = 1000000;

            gdd.Rebrand(bakery);
            Assert.Equal(1.5 * (1 + Math.Sqrt(0.2)), bakery.rebrandRate.Value, 4);
            // The requirement doubles to 100K fans and the count starts over at 0.
            Assert.Equal((IntX)100000, bakery.FansRequiredToRebrand);
            Assert.Equal((IntX)0, bakery.fansPerMillion.Value);
            // The product loses its variations, upgrade, genius, the genius's time multiplier and
            // the running sale.
            Assert.Equal(new object[] { 0, 0, false, 1f, 0f },
                new object[] { cupcakes.VariationCount, (int)cupcakes.upgraded, cupcakes.Genius, cupcakes.currentGeniusTimeMultiplier, cupcakes.Cooldown });
            Assert.Equal((IntX)1, gdd.achievementProgress[AchievementType.Rebrand].Value);
            // 1M less 0.9f of it (a hair under 0.9), truncated.
            Assert.Equal((IntX)100001, gdd.Coins);

            gdd.Purchase(cupcakes.designs[0]);
            cupcakes.Tap();
            gdd.Step(2f);
            // Design 0 costs 25 again after the reset; one sale of 10 at the new rate, 1.5 × (1 +
            // √0.2) ≈ 2.17, is 21.7, truncated to 21.
            Assert.Equal((IntX)(100001 - 25 + 21), gdd.Coins);

            gdd.coins.Value = 100;
            gdd.Rebrand(bakery);
            // The test expects a second rebrand with only 100 coins to end at the starting 25.
            Assert.Equal((IntX)25, gdd.Coins);
        }

        [Fact]
        public void PurchasesNeedTheCashAndTheRequiredResearch()
        {
            TestGame.Reset();
            Data gdd = Start();
            Product cupcakes = gdd.ActiveStore.products[0];
            Research checkout = gdd.researches[0], prices = gdd.researches[2];
            Store boutique = gdd.stores[1];

            Assert.True(cupcakes.designs[0].CanPurchase);
            gdd.Purchase(cupcakes.designs[0]);
            // The starting 25 coins buy design 0 exactly; with 0 left neither it nor the research
            // can be bought.
            Assert.Equal((IntX)0, gdd.Coins);
            Assert.Equal(1, (int)cupcakes.designs[0].items);
            Assert.False(cupcakes.designs[0].CanPurchase);
            Assert.False(checkout.CanPurchase);

            gdd.AddCoins(10000000);
            Assert.True(checkout.CanPurchase);
            // With coins enough, prices and the boutique stay unavailable because of their
            // research requirements.
            Assert.False(prices.CanPurchase);
            Assert.False(boutique.CanPurchase);
            gdd.Purchase(checkout);
            Assert.Equal(120f, checkout.RemainingTime);
            // Checkout costs 10,000 coins and starts its 120 s timer rather than unlocking at
            // once.
            Assert.Equal((IntX)9990000, gdd.Coins);

            gdd.PurchaseInstantly(prices, prices.instantUnlockCredits);
            Assert.True(prices.Unlocked);
            Assert.Equal((IntX)5, gdd.Credits);
            // Unlocking prices makes the boutique available, so that research is its requirement.
            Assert.True(boutique.CanPurchase);
            gdd.Purchase(boutique);
            Assert.True(boutique.InProgress);
            gdd.PurchaseInstantly(gdd.stores[2], 0);
            Assert.True(gdd.stores[2].Unlocked);

            Design gold = cupcakes.designs[2];
            Assert.True(gold.CanPurchase);
            gdd.Purchase(gold);
            // Gold costs 5 credits, spending all that are left, so bread's gold design can't be
            // bought after it.
            Assert.Equal((IntX)0, gdd.Credits);
            Assert.False(gdd.ActiveStore.products[1].designs[2].CanPurchase);
            Assert.Equal((IntX)3, gdd.achievementProgress[AchievementType.Design].Value);
            Assert.Equal((IntX)1, gdd.achievementProgress[AchievementType.Product].Value);
        }

        [Fact]
        public void AnAchievementUnlocksOnProgressAndIsClaimedOnce()
        {
            TestGame.Reset();
            Data gdd = Start();
            Achievement fortune = gdd.achievements.Find(a => a.name == "First Fortune");

            gdd.AddCoins(9999);
            gdd.Purchase(gdd.ActiveStore.products[0].designs[0]);
            // 25 + 9999 − 25 = 9999, one short; the next coin reaches 10,000 and unlocks it.
            Assert.False(fortune.Unlocked);
            gdd.AddCoins(1);
            Assert.True(fortune.Unlocked);
            Assert.Equal(new[] { fortune }, gdd.NotifyNewAchievements());
            // Each unlock is reported once, yet stays unclaimed until ClaimAchievement.
            Assert.Empty(gdd.NotifyNewAchievements());
            Assert.Equal(new[] { fortune }, gdd.GetUnclaimedAchievements());

            gdd.ClaimAchievement(fortune);
            // Claiming pays 1,000 coins (10,000 → 11,000) and one more double-sales boost (2 → 3),
            // and drops it from the unclaimed list.
            Assert.Equal((IntX)11000, gdd.Coins);
            Assert.Equal(3, (int)gdd.boosts[0].count);
            Assert.Empty(gdd.GetUnclaimedAchievements());
        }
    }
}
