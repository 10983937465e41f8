/*
 * Holds the game's design data, loaded from spreadsheet sheets, together with the player's
 * persisted economy, and runs the idle simulation. Parse rebuilds constants, boosts, packs,
 * achievements, researches and stores from named sheets and creates the PlayerPrefs-backed
 * wallets. Init must run next: it builds achievement progress, restores the selected store, gives
 * each research, store, achievement and pack its callbacks, and computes the research multipliers.
 * Step then moves time forward in passes that end at the next boost expiry or research completion,
 * paying coins either into the wallet or into each store's offline pot. The purchase and reward
 * methods change Coins and Credits and feed achievement progress.
 */
using Game.Model.Bindings;
using UnityEngine;
using System.Collections.Generic;
using ZenroVex.Gdd;
using System;
using System.Globalization;
using IntXLib;
using System.Linq;
using System.Linq.Expressions;

namespace Game.Model
{
    [CreateAssetMenu(fileName = "GameDesignData", menuName = "Game Design Data", order = 0)]
    public class Data : Worksheet, IPlayerCash, IStoreController
    {
        /// <summary>
        /// Raised after each progress registration with the achievement type and its new running
        /// total.
        /// </summary>
        public delegate void AchievementProgressHandler(AchievementType type, IntX value);
        public event AchievementProgressHandler onAchievementProgress;

        public List<Constant> constants;
        public List<Boost> boosts;
        public List<BoostPack> boostPacks;
        public List<CreditPack> creditPacks;
        public List<CarePack> carePacks;
        public List<Achievement> achievements;
        public List<Research> researches;
        public List<Store> stores;
        public UIDesign uiDesign;
        [NonSerialized]
        public Dictionary<AchievementType, PlayerPrefsIntX> achievementProgress;
        [NonSerialized]
        public Action<Research> onResearchCompleted;
        [NonSerialized]
        public Action<Store> onStoreUnlocked;
        [NonSerialized]
        public Action onStoreReadyToPurchase;
        [NonSerialized]
        public Action onStoreReadyToRebrand;

        public PlayerPrefsIntX coins;
        public PlayerPrefsIntX credits;
        public PlayerPrefsInt closeGameTime;
        public PlayerPrefsInt lastDailyRewardDate;
        /// <summary>
        /// Cached copy of currentStore that ActiveStore indexes with; UpdateCurrentStore keeps the
        /// two in step.
        /// </summary>
        private int currentStoreInt;
        public PlayerPrefsInt currentStore;
        public float adsReducingTime;
        public IntX upgradedMark;
        public IntX minDailyRewardCoins;
        public IntXRange dailyRewardCredits;
        public PlayerPrefsBool gameAds;
        public PlayerPrefsBool followUs;
        public float rebrandRevenueMultiplier;
        public float rebrandCostMultiplier;
        /// <summary>
        /// These multipliers are products over unlocked researches, recomputed by
        /// UpdateMultipliers. The time multipliers convert between a timer's stored remaining time
        /// and real seconds.
        /// </summary>
        private float adsRevenueMultiplier;
        private float unlockTimeMultiplier;
        private float boostTimeMultiplier;
        private float productTimeMultiplier;
        private float productRevenueMultiplier;
        public float welcomeBackTimeout;
        /// <summary>
        /// Latch so onStoreReadyToPurchase fires once while stores stay purchasable; InactiveStep
        /// clears it.
        /// </summary>
        bool canPurchaseStoreNotification;
        /// <summary>
        /// Index of the one non-current store that Step simulates on this call during normal play.
        /// </summary>
        int interleavedStore;

        public IntX Coins
        {
            get => coins; 
            private set
            {
                // Only gains count toward the Coin achievement; spending gives a negative delta
                // and is not registered.
                IntX delta = value - coins;
                if (delta >= 0)
                {
                    RegisterAchievementProgress(AchievementType.Coin, delta);
                }
                coins.Value = value;
            }
        }
        public IntX Credits { get => credits; private set => credits.Value = value; }
        public Store ActiveStore { get => stores[currentStoreInt]; }
        public float AdsReducingTime { get => adsReducingTime * adsRevenueMultiplier; }
        /// <summary>
        /// Product of the rates of all active boosts, recomputed at the start of each Step pass; it
        /// is 1 when no boost is active.
        /// </summary>
        public IntX BoostsRate { get; private set; }
        public bool UpgradedMark { get => upgradedMark == 1; }
        /// <summary>
        /// Compares day stamps, so once a reward has been given today this stays false until the
        /// local date changes.
        /// </summary>
        public bool CanGiveDailyReward { get => Timestamp.ToDayStamp(DateTime.Now) > lastDailyRewardDate; }

        /// <summary>
        /// Advances the simulation by deltaTime real seconds. Each pass runs only up to the soonest
        /// active boost expiry or in-progress research completion, each converted to real seconds.
        /// It then recurses on the rest, so later passes see the changed rates. Example: deltaTime
        /// 10 with a boost ending in 4 real seconds runs 4 seconds with the boost, then calls
        /// itself with 6. With inactive true, every unlocked store runs on every pass and all
        /// income goes to offline coins.
        /// </summary>
        public void Step(float deltaTime, bool inactive = false)
        {
            float stepTime = deltaTime;
            Boost boost = boosts.Where(b => b.Active).OrderBy(bb => bb.RemainingTime).FirstOrDefault();
            if (boost != null)
            {
                stepTime = Mathf.Min(boost.RemainingTime * boostTimeMultiplier, stepTime);
            }
            Research research = researches.Where(r => r.InProgress).OrderBy(rr => rr.RemainingTime).FirstOrDefault();
            if (research != null)
            {
                stepTime = Mathf.Min(research.RemainingTime * unlockTimeMultiplier, stepTime);
                if (research.Unlocked && onResearchCompleted != null)
                {
                    onResearchCompleted(research);
                }
            }
            deltaTime -= stepTime;

            BoostsRate = 1;
            boosts.ForEach(b => { if (b.Active) BoostsRate *= b.rate; });

            // During normal play the non-current stores take turns: one per call is simulated,
            // with its time scaled by the store count, so over a full rotation each gets its
            // share. Example: with 3 stores and store 0 current, store 0 runs on every call, and
            // stores 1 and 2 each run on every third call with triple time.
            interleavedStore = (interleavedStore + 1) % stores.Count;
            for (int i = 0; i < stores.Count; ++i)
            {
                int multiplier = 1;
                if (inactive == false && i != currentStoreInt)
                {
                    multiplier = stores.Count;
                    if (i != interleavedStore)
                    {
                        continue;
                    }
                }

                Store store = stores[i];
                if (store.Unlocked == false)
                    continue;

                IntX coins = 0;
                foreach (Product product in store.products)
                {
                    // Cycle time is divided by the research and genius time multipliers, so
                    // shorter cycles yield more output. Revenue is scaled by (perMillion + 5000) /
                    // 1,000,000, so a value of 995000 gives 1.0, and then by the research and
                    // boost rates.
                    coins += product.GetCoins(multiplier * stepTime / productTimeMultiplier / product.currentGeniusTimeMultiplier) * productRevenueMultiplier * (product.currentGeniusRevenueMultiplierPerMillion + 5000) * 0.000001f * BoostsRate;
                }

                // The store's rebrand rate scales the whole store's income after all products are
                // summed.
                coins *= store.rebrandRate;


                // Only live income from the shown store reaches the wallet and the Coin
                // achievement; everything else, including all offline catch-up, accrues in that
                // store's offlineCoins.
                if (store == ActiveStore && inactive == false)
                {
                    Coins += coins;
                }
                else
                {
                    store.offlineCoins.Value += coins;
                }

            }

            if (stores.Any(s => s.CanPurchase) && canPurchaseStoreNotification == false)
            {
                canPurchaseStoreNotification = true;
                onStoreReadyToPurchase();
            }

            bool canRebrand = false;
            foreach (Store store in stores)
            {
                // The rebrand notification fires only for stores that become rebrandable during
                // this pass's fan growth, not for those already eligible.
                bool couldRebrand = store.CanRebrand;
                store.FansStep(stepTime);
                if (store.CanRebrand && !couldRebrand)
                {
                    canRebrand = true;
                }
            }
            if (canRebrand)
            {
                onStoreReadyToRebrand();
            }

            // Timers hold unscaled time, so real seconds are divided by the multiplier. Example: 4
            // real seconds with unlockTimeMultiplier 0.8 take 5 off a research timer.
            foreach (Boost b in boosts.Where(bb => bb.Active))
            {
                b.ReduceTimer(stepTime / boostTimeMultiplier);
            }
            // onResearchCompleted is an optional listener, called for each research whose timer
            // finishes in this pass.
            foreach (Research r in researches.Where(rr => rr.InProgress))
            {
                r.ReduceTimer(stepTime / unlockTimeMultiplier);
                if (r.Unlocked && onResearchCompleted != null)
                {
                    onResearchCompleted(r);
                }
            }
            foreach (Store s in stores.Where(ss => ss.InProgress))
            {
                s.ReduceTimer(stepTime / unlockTimeMultiplier);
                if (s.Unlocked && onStoreUnlocked != null)
                {
                    onStoreUnlocked(s);
                }
            }

            // Time left after the boundary is handled by recursion in the same mode.
            if (deltaTime > 0)
            {
                Step(deltaTime, inactive);
            }
        }

        /// <summary>
        /// Offline catch-up. When the saved close time and the given time are both positive and at
        /// least welcomeBackTimeout seconds have passed, it simulates the whole gap in inactive
        /// mode. It then re-raises the purchase and rebrand notifications from the resulting state.
        /// Clearing the latch first lets a later Step notify again.
        /// </summary>
        public void InactiveStep(int currentTimeStamp)
        {
            canPurchaseStoreNotification = false;

            if (closeGameTime > 0 && currentTimeStamp > 0 && currentTimeStamp - closeGameTime >= welcomeBackTimeout)
            {
                Step(currentTimeStamp - closeGameTime, true);

                if (stores.Any(s => s.CanPurchase))
                {
                    onStoreReadyToPurchase();
                }
                if (ActiveStore.CanRebrand)
                {
                    onStoreReadyToRebrand();
                }

            }
        }


        /// <summary>
        /// Estimates one hour (3600 seconds) of production across stores flagged active. It applies
        /// the research, genius and rebrand factors but leaves out boosts.
        /// </summary>
        public IntX GetDailyRewardCoins()
        {
            IntX allProfit = 0;

            foreach (Store store in stores.Where(s => s.active))
            {
                IntX profit = 0;
                foreach (Product product in store.products)
                {
                    IntX coins = product.GetCoins(3600 / productTimeMultiplier / product.currentGeniusTimeMultiplier);
                    profit += coins * productRevenueMultiplier * (product.currentGeniusRevenueMultiplierPerMillion + 5000) * 0.000001f;
                }

                profit *= store.rebrandRate;

                allProfit += profit;
            }

            return allProfit;
        }

        /// <summary>
        /// These convert stored timer values into real seconds with the matching multiplier, the
        /// inverse of the division applied when timers are reduced.
        /// </summary>
        public float RealRemainingTime(Product product)
        {
            return product.Cooldown * productTimeMultiplier * product.currentGeniusTimeMultiplier;
        }

        public float RealRemainingTime(Store store)
        {
            return store.RemainingTime * unlockTimeMultiplier;
        }
        public float RealRemainingTime(Research research)
        {
            return research.remainingTime * unlockTimeMultiplier;
        }

        public void AddCoins(IntX coins)
        {
            Coins += coins;
        }

        public void RemoveAds()
        {
            gameAds.Value = false;
        }

        /// <summary>
        /// Recomputes the cached multipliers as products over unlocked researches. GeneralTime
        /// shortens unlocks and product cycles but stretches boosts: two GeneralTime researches of
        /// 0.1 give an unlockTimeMultiplier of 0.81 and a boostTimeMultiplier of 1.21.
        /// </summary>
        private void UpdateMultipliers()
        {
            adsRevenueMultiplier = 1;
            researches.Where(r => r.Unlocked && r.type == ResearchType.AdRevenue).ToList().ForEach(rr => adsRevenueMultiplier *= (1 + rr.researchValue));

            unlockTimeMultiplier = 1;
            boostTimeMultiplier = 1;
            researches.Where(r => r.Unlocked && r.type == ResearchType.GeneralTime).ToList().ForEach(rr => { unlockTimeMultiplier *= (1 - rr.researchValue); boostTimeMultiplier *= (1 + rr.researchValue); });

            productTimeMultiplier = 1;
            researches.Where(r => r.Unlocked && (r.type == ResearchType.SaleTime || r.type == ResearchType.GeneralTime)).ToList().ForEach(rr => productTimeMultiplier *= (1 - rr.researchValue));

            productRevenueMultiplier = 1;
            researches.Where(r => r.Unlocked && (r.type == ResearchType.SaleRevenue)).ToList().ForEach(rr => productRevenueMultiplier *= (1 + rr.researchValue));
        }

        public void ActivateBoost(Boost boost)
        {
            boost.Activate();
        }


        public void GiveDailyReward(IntX coins, IntX credits, Boost boost)
        {
            Coins += coins;
            Credits += credits;

            // Boosts are matched by reference, so the given boost must be an element of boosts.
            boosts.Find(b => b == boost).count.Value++;

            // Stamping today makes CanGiveDailyReward false until the next day.
            lastDailyRewardDate.Value = Timestamp.ToDayStamp(DateTime.Now);
        }

        public void RegisterCurrentTime(int time)
        {
            closeGameTime.Value = time;
        }



        public bool CanPurchase(IntX coins, IntX credits)
        {
            return coins <= this.Coins && credits <= this.Credits;
        }

        /// <summary>
        /// The same revenue factor Step applies to a product, without the time scaling.
        /// </summary>
        public IntX GetProductMultiplier(Store store, Product product)
        {
            return (product.currentGeniusRevenueMultiplierPerMillion + 5000) * productRevenueMultiplier * BoostsRate * store.rebrandRate * 0.000001f;
        }

        /// <summary>
        /// Deducts both prices through the properties, so the Coin achievement is not credited, and
        /// then lets the item apply its own effect.
        /// </summary>
        public void Purchase(IPurchaseItem item)
        {
            Coins -= item.CoinsPrice;
            Credits -= item.CreditsPrice;
            item.Purchase();
        }

        /// <summary>
        /// Charges only the given credit amount, not the item's listed prices.
        /// </summary>
        public void PurchaseInstantly(IPurchaseItem item, IntX credits)
        {
            Credits -= credits;
            item.PurchaseInstantly();
        }

        public void PurchaseCredits(IntX credits)
        {
            Credits += credits;
        }

        /// <summary>
        /// With iap true the pack is granted without charging credits; each entry adds its count to
        /// the matching boost's persisted count.
        /// </summary>
        public void PurchaseBoosts(BoostPack pack, bool iap = false)
        {
            if (iap == false)
                Credits -= pack.creditsPrice;

            pack.boosts.ForEach(p => boosts.Find(b => b == p.boost).count.Value += p.count);
        }

        public void PurchaseCarePacks(CarePack pack)
        {
            Coins += pack.coins;
            Credits += pack.credits;

            pack.boosts.ForEach(p => boosts.Find(b => b == p.boost).count.Value += p.count);
        }

        /// <summary>
        /// A time of zero or less means the default AdsReducingTime. The real seconds are divided
        /// by unlockTimeMultiplier to match the timer's stored units.
        /// </summary>
        public void ReduceTimerByAds(ITimer timer, float time = -1)
        {
            if (time <= 0)
                timer.ReduceTimer(AdsReducingTime / unlockTimeMultiplier);
            else
                timer.ReduceTimer(time / unlockTimeMultiplier);
        }

        /// <summary>
        /// Writes to credits directly rather than through Credits; both set the same persisted
        /// value.
        /// </summary>
        public void ReduceExpansionTimer(Store store, float timer, IntX creditPrice)
        {
            store.ReduceTimer(timer / unlockTimeMultiplier);
            credits.Value -= creditPrice;
        }

        public void RegisterAchievementProgress(AchievementType type, IntX value)
        {
            achievementProgress[type].Value += value;
            if (onAchievementProgress != null)
                onAchievementProgress(type, achievementProgress[type]);
        }

        /// <summary>
        /// Collects unlocked, unclaimed achievements that are not yet notified and calls Notify on
        /// each before returning them.
        /// </summary>
        public Achievement[] NotifyNewAchievements()
        {
            Achievement[] newAchievements = achievements.Where(a => a.unlocked && a.claimed == false && a.notified == false).ToArray();
            foreach (Achievement achievement in newAchievements)
            {
                achievement.Notify();
            }

            return newAchievements;
        }

        public Achievement[] GetUnclaimedAchievements()
        {
            return achievements.Where(a => a.unlocked && a.claimed == false).ToArray();
        }

        public void ClaimAchievement(Achievement achievement)
        {
            Coins += achievement.rewardCoins;
            achievement.rewardBoosts.ForEach(b => boosts.Find(bb => bb == b.boost).count.Value += b.count);
            achievement.Claim();
        }

        /// <summary>
        /// Progress is registered before paying. Like the other upgrade methods, it reads the price
        /// from the product before the product's state changes.
        /// </summary>
        public void HireGenius(Product product)
        {
            RegisterAchievementProgress(AchievementType.Genius, 1);

            Coins -= product.geniusCoinsPrice;
            product.HireGenius();
        }
        public void UpgradeGeniusTime(Product product)
        {
            Coins -= product.currentGeniusTimeUpgradePrice;
            product.UpgradeGeniusTime();
        }
        public void UpgradeGeniusRevenue(Product product)
        {
            Coins -= product.currentGeniusRevenueUpgradePrice;
            product.UpgradeGeniusRevenue();
        }
        public void UpgradeProduct(Product product)
        {
            RegisterAchievementProgress(AchievementType.Upgrade, 1);

            Coins -= product.currentUpgradePrice;
            product.Upgrade();
        }

        public void SwitchStore(Store store)
        {
            UpdateCurrentStore(stores.IndexOf(store));
        }


        public bool IsActiveStore(Store store)
        {
            return ActiveStore == store;
        }

        /// <summary>
        /// Takes away the rebrandCostMultiplier share of the coins, then raises the balance to at
        /// least the first design price of the active store's first product. Example: 1000 coins at
        /// 0.9 leave 100; if that price is 150, the balance becomes 150, and the raise counts
        /// toward the Coin achievement.
        /// </summary>
        public void Rebrand(Store store)
        {
            Coins -= Coins * rebrandCostMultiplier;
            if (Coins < ActiveStore.products[0].designs[0].coinsPrice)
                Coins = ActiveStore.products[0].designs[0].coinsPrice;

            store.Rebrand();
        }

        /// <summary>
        /// Must run after Parse and before Step or any purchase; it restores persisted runtime
        /// state and wires the callbacks.
        /// </summary>
        public void Init()
        {
            // On a first launch the daily reward stamp starts at today, so the first reward
            // becomes available the next day.
            if (lastDailyRewardDate == 0)
            {
                lastDailyRewardDate.Value = Timestamp.ToDayStamp(DateTime.Now);
            }

            achievementProgress = new Dictionary<AchievementType, PlayerPrefsIntX>();
            // Keys are cast from 0 up to the number of values, which assumes consecutive enum
            // values starting at 0. The Design counter starts at 1 and the others at 0.
            for (int i = 0; i < Enum.GetValues(typeof(AchievementType)).Length; i++)
            {
                achievementProgress.Add((AchievementType)i, new PlayerPrefsIntX("AchievementProgress[" + ((AchievementType)i).ToString() + "]", i == (int)AchievementType.Design ? 1 : 0));
            }

            // Re-saves the persisted store index and fills the cache that ActiveStore reads.
            UpdateCurrentStore(currentStore);

            researches.ForEach(r => r.Init(this, () =>
            {
                RegisterAchievementProgress(AchievementType.Research, 1);
                UpdateMultipliers();
            }));
            stores.ForEach(s => s.Init(this,
                () => { RegisterAchievementProgress(AchievementType.Store, 1); },
                () => { RegisterAchievementProgress(AchievementType.Rebrand, 1); },
                product =>
                {
                    RegisterAchievementProgress(AchievementType.Design, 1);
                    // VariationCount is read before UpdateVariations runs, so a product's first
                    // design purchase also counts toward Product.
                    if (product.VariationCount == 0)
                    {
                        RegisterAchievementProgress(AchievementType.Product, 1);
                    }
                    product.UpdateVariations();
                }));
            achievements.ForEach(a => a.Init(this));
            boostPacks.ForEach(b => b.Init(boosts));
            carePacks.ForEach(c => c.Init(boosts));

            // Computed once here, so the multipliers reflect researches already unlocked when Init
            // runs.
            UpdateMultipliers();
        }

        private void UpdateCurrentStore(int storeId)
        {
            currentStore.Value = storeId;
            currentStoreInt = currentStore;
        }

        /// <summary>
        /// Rebuilds every list from its named sheet. Constants are looked up by name, and floats
        /// are parsed with the invariant culture so decimal points read the same in any locale.
        /// Stores are parsed after researches because each store receives the research list.
        /// </summary>
        protected override void Parse(Dictionary<string, Sheet> sheets)
        {
            constants.Clear();
            foreach (Row row in sheets["Constants"])
            {
                constants.Add(new Constant(row));
            }
            adsReducingTime = float.Parse(constants.Find(c => c.name == "AdsReducingTime").stringValue, CultureInfo.InvariantCulture);
            upgradedMark = IntX.Parse(constants.Find(c => c.name == "UpgradedMark").stringValue);
            welcomeBackTimeout = float.Parse(constants.Find(c => c.name == "WelcomeBackTimeout").stringValue, CultureInfo.InvariantCulture);
            rebrandRevenueMultiplier = float.Parse(constants.Find(c => c.name == "ReBrandRevenueMultiplier").stringValue, CultureInfo.InvariantCulture);
            rebrandCostMultiplier = float.Parse(constants.Find(c => c.name == "ReBrandCostMultiplier").stringValue, CultureInfo.InvariantCulture);
            minDailyRewardCoins = IntX.Parse(constants.Find(c => c.name == "MinDailyRewardCoins").stringValue);
            IntX minDailyRewardCredits = IntX.Parse(constants.Find(c => c.name == "MinDailyRewardCredits").stringValue);
            IntX maxDailyRewardCredits = IntX.Parse(constants.Find(c => c.name == "MaxDailyRewardCredits").stringValue);
            dailyRewardCredits = new IntXRange(minDailyRewardCredits, maxDailyRewardCredits);
            // The persisted wrappers are created with fixed PlayerPrefs keys and defaults;
            // starting coins and credits come from constants.
            currentStore = new PlayerPrefsInt("CurrentStore", 0);
            coins = new PlayerPrefsIntX("Coins", constants.Find(c => c.name == "StartCoins").stringValue);
            credits = new PlayerPrefsIntX("Credits", constants.Find(c => c.name == "StartCredits").stringValue);
            gameAds = new PlayerPrefsBool("GameAds", true);
            followUs = new PlayerPrefsBool("FollowUs", false);
            lastDailyRewardDate = new PlayerPrefsInt("LastDailyReward", 0);
            closeGameTime = new PlayerPrefsInt("LastCloseGameTime", 0);

            boosts.Clear();
            foreach (Row row in sheets["Boosts"])
            {
                boosts.Add(new Boost(row));
            }

            boostPacks.Clear();
            foreach (Category category in sheets["Boost Packs"].GetCategories("name"))
            {
                boostPacks.Add(new BoostPack(category));
            }

            creditPacks.Clear();
            foreach (Row row in sheets["Credit Packs"])
            {
                creditPacks.Add(new CreditPack(row));
            }

            carePacks.Clear();
            foreach (Category category in sheets["Care Packs"].GetCategories("name"))
            {
                carePacks.Add(new CarePack(category));
            }

            achievements.Clear();
            foreach (Row row in sheets["Achievements"])
            {
                achievements.Add(new Achievement(row));
            }

            researches.Clear();
            foreach (Row row in sheets["Researches"])
            {
                researches.Add(new Research(row));
            }
            stores.Clear();
            foreach (Row row in sheets["Stores"])
            {
                stores.Add(new Store(row, sheets, researches));
            }
            uiDesign = new UIDesign(sheets["Design"]);
        }
    }
}
