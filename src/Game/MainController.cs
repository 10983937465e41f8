/*
 * Runs the game from Unity's lifecycle. Awake wires the data's event callbacks to notifications
 * and initialises the data. Start hooks the rewarded-video events, loads the first video, catches
 * up offline time and may show the daily reward. Update steps the data by the frame time and
 * pushes it into every screen. The public methods are what views call: each checks through the
 * data whether the action can be paid, then pays, or opens a popup whose buttons call back into
 * this class. Rewarded ads hand over their reward through one pending callback field, so only the
 * latest request is rewarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Model;
using Game.UI;
using GoogleMobileAds.Api;
using IntXLib;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runs the game: starts the design data, steps it every frame, refreshes the screens and does
    /// each view's job through the data: check that it can be paid, pay, or open the popup that
    /// says why not.
    /// </summary>
    public class MainController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. NavigationController and Purchaser reach the game data through it, so they
        /// need this Awake to have run first.
        /// </summary>
        public static MainController Instance { get; private set; }

        /// <summary>
        /// Must be assigned before Awake, which sets callbacks on it and calls Init; the headless
        /// player assigns it while the root object is still inactive.
        /// </summary>
        public Data gdd;

        /// <summary>Unlock-faster cuts in seconds; each has the credit price at the same index.</summary>
        [SerializeField] private float[] unlockFasterTimes = { 900, 3600 };
        /// <summary>One price more than there are cuts: the last one finishes the unlock.</summary>
        [SerializeField] private int[] unlockFasterCredits = { 5, 15, 30 };
        /// <summary>
        /// Credit cost of the premium triple on the daily reward; when the balance falls short, the
        /// factor stays 1 and the not-enough popup opens.
        /// </summary>
        [SerializeField] private int dailyRewardTripleCredits = 10;
        /// <summary>
        /// Credit cost of doubling the offline coins from the Welcome Back popup.
        /// </summary>
        [SerializeField] private int welcomeBackDoubleCredits = 5;
        /// <summary>
        /// Ad unit id passed to every rewarded-video load.
        /// </summary>
        [SerializeField] private string rewardedVideoId = "rewarded-video";
        [SerializeField] private string followUsUrl = "https://example.com";

        /// <summary>
        /// Data setters kept by Open, one per screen; a later Open of the same screen replaces its
        /// setter. Update re-runs only those whose screen object is active, and entries are never
        /// removed, so a closed popup simply stops refreshing.
        /// </summary>
        private readonly Dictionary<Screen, Action> refreshes = new Dictionary<Screen, Action>();
        /// <summary>
        /// The reward waiting on the current video. It is cleared once granted or when loading
        /// fails, so each request rewards at most once.
        /// </summary>
        private Action onAdReward;

        /// <summary>
        /// When the data's gameAds flag is off, rewarded actions are granted at once with no video.
        /// </summary>
        public bool AdsRemoved => !gdd.gameAds;

        private NavigationController Navigation => NavigationController.Instance;

        // --------------------
        // API
        // --------------------
        /// <summary>result = base × growth^level.</summary>
        public void CalculateMultiplier(IntX baseValue, float multiplier, int level, out IntX result)
        {
            // Example: base 100, growth 1.15, level 2 gives 100 times 1.3225. The power is taken
            // in float before it scales the IntX.
            result = baseValue * Mathf.Pow(multiplier, level);
        }

        public void CalculateMultiplier(float baseValue, float multiplier, int level, out float result)
        {
            result = baseValue * Mathf.Pow(multiplier, level);
        }

        /// <summary>
        /// Buys the next item of the design the product already sells when it can be paid;
        /// otherwise opens the choose-design popup. Returns whether an item was bought.
        /// </summary>
        public bool ChooseDesign(Product product)
        {
            // Takes the first design in list order that still has items to buy; null when every
            // design is full.
            Design design = product.designs.Find(d => d.items < d.maxItems);
            // A quick buy only continues a design already started. A new, unaffordable or missing
            // design goes to the popup instead, whose purchase lands in PurchaseDesign.
            if (design != null && design.items > 0 && design.CanPurchase)
            {
                gdd.Purchase(design);
                return true;
            }
            // Open keeps this setter, so the popup's contents follow the data while it is open.
            Open(Navigation.chooseDesignPopup, () => Navigation.chooseDesignPopup.SetData(product, PurchaseDesign));
            return false;
        }

        public void HireGenius(Product product)
        {
            // Each button re-checks its condition when pressed, since the balance may have changed
            // after the popup was filled.
            Open(Navigation.geniusInfoPopup, () => Navigation.geniusInfoPopup.SetData(product,
                () => { if (product.CanHireGenius) gdd.HireGenius(product); },
                () => { if (product.CanUpgradeGeniusTime) gdd.UpgradeGeniusTime(product); },
                () => { if (product.CanUpgradeGeniusRevenue) gdd.UpgradeGeniusRevenue(product); }));
        }

        public void ShowUpgradeInfo(Product product)
        {
            Open(Navigation.upgradeInfoPopup, () => Navigation.upgradeInfoPopup.SetData(product,
                () => { if (product.CanUpgrade) gdd.UpgradeProduct(product); }));
        }

        /// <summary>Activates an owned boost while none is running.</summary>
        public bool ActivateBoost(Boost boost)
        {
            // Returns false with no change when the boost isn't available or any boost is already
            // active.
            if (!boost.Available || gdd.boosts.Any(b => b.Active)) return false;
            gdd.ActivateBoost(boost);
            return true;
        }

        public void PurchaseBoostPack(BoostPack pack)
        {
            // Zero coins and the pack's credit price; when credits fall short, the not-enough
            // popup suggests a pack.
            if (gdd.CanPurchase(0, pack.creditsPrice)) gdd.PurchaseBoosts(pack);
            else ShowNotEnoughCredits(pack.creditsPrice);
        }

        public void SwitchStore(Store store)
        {
            gdd.SwitchStore(store);
        }

        public void PurchaseStore(Store store)
        {
            // Does nothing, and shows nothing, when the store can't be purchased.
            if (store.CanPurchase) gdd.Purchase(store);
        }

        /// <summary>
        /// Offers the time cuts at their credit prices, the rest of the real remaining time at the
        /// last price, and a rewarded ad.
        /// </summary>
        public void UnlockStoreFaster(Store store)
        {
            // The timers are the fixed cuts followed by the store's real remaining time, each
            // matching the credit price at the same index. With the defaults, 900 s costs 5
            // credits, 3600 s costs 15, and finishing costs 30.
            float[] timers = unlockFasterTimes.Append(gdd.RealRemainingTime(store)).ToArray();
            IntX[] credits = unlockFasterCredits.Select(c => (IntX)c).ToArray();
            // Each cut re-checks the balance when chosen. The ad button shortens the timer through
            // ShowRewardedAd, at once when ads are removed.
            Navigation.expansionUnlockScreen.SetData(timers, credits, credits.Last(), (time, price) =>
            {
                if (gdd.CanPurchase(0, price)) gdd.ReduceExpansionTimer(store, time, price);
                else ShowNotEnoughCredits(price);
            }, () => ShowRewardedAd(() => gdd.ReduceTimerByAds(store)));
            // Shown directly rather than through Open, so its timers are not re-fed every frame.
            Navigation.Show(Navigation.expansionUnlockScreen);
        }

        public void Rebrand(Store store)
        {
            // The rate prints with two decimals, so 1.5 shows as x1.50. Confirming re-checks
            // CanRebrand before rebranding.
            ConfirmationPopup.ShowQuestion(string.Format("Rebrand {0}? Its designs, upgrades and geniuses start over, and its revenue grows x{1:0.00}.", store.name, store.PredictedRebrandRate),
                "Rebrand", () => { if (store.CanRebrand) gdd.Rebrand(store); }, "Cancel");
        }

        public void ChooseResearch(Research research)
        {
            Open(Navigation.researchInfoPopup, () => Navigation.researchInfoPopup.SetData(research,
                () => { if (research.CanPurchase) gdd.Purchase(research); },
                () =>
                {
                    // When the instant price can't be paid now, the not-enough popup opens for
                    // that same price.
                    if (research.CanPurchaseNow) gdd.PurchaseInstantly(research, research.instantUnlockCredits);
                    else ShowNotEnoughCredits(research.instantUnlockCredits);
                },
                () => ShowRewardedAd(() => gdd.ReduceTimerByAds(research)),
                gdd.AdsReducingTime, gdd.RealRemainingTime(research)));
        }

        /// <summary>Opens the page to follow the game, which counts as followed.</summary>
        public void FollowUs()
        {
            Application.OpenURL(followUsUrl);
            gdd.followUs.Value = true;
        }

        // --------------------
        // INTERNAL
        // --------------------
        /// <summary>Shows a screen and keeps its data fresh every frame while it is open.</summary>
        private void Open(Screen screen, Action setData)
        {
            // The setter is stored so Update refreshes the screen from the next frame on, and it
            // also runs once now so the first frame already shows data.
            refreshes[screen] = setData;
            Navigation.Show(screen);
            setData();
        }

        private void PurchaseDesign(Product product, Design design)
        {
            // Null when the popup had no design to offer.
            if (design == null) return;
            // Credits are checked first, so a short balance opens the not-enough popup; the
            // design's own CanPurchase can still refuse silently afterwards.
            if (!gdd.CanPurchase(0, design.CreditsPrice))
            {
                ShowNotEnoughCredits(design.CreditsPrice);
                return;
            }
            if (!design.CanPurchase) return;

            // Read before Purchase changes the count: only a design's first item opens the
            // customization popup.
            bool firstItem = design.items == 0;
            gdd.Purchase(design);
            if (firstItem)
            {
                // Finishing closes the customization popup by going back one screen.
                Navigation.designCustomizationPopup.SetData(product, design, name => Navigation.Back());
                Navigation.Show(Navigation.designCustomizationPopup);
            }
        }

        /// <summary>Offers the credit packs, and the smallest one that covers what is missing.</summary>
        private void ShowNotEnoughCredits(IntX price)
        {
            // Example: a price of 30 with 12 credits held leaves 18 missing, and packs of 10, 25
            // and 100 suggest the 25 pack. If the balance already covers the price, missing is
            // zero or less and the smallest pack wins.
            IntX missing = price - gdd.Credits;
            // Packs are ordered by credits cast to long. When no pack covers the gap, the last
            // pack in the list is used, so the list needs at least one pack, since Last throws on
            // an empty one.
            CreditPack justEnough = gdd.creditPacks.Where(p => p.credits >= missing).OrderBy(p => (long)p.credits).FirstOrDefault() ?? gdd.creditPacks.Last();
            // The popup is filled twice, with the full pack list and with the suggested pack; both
            // buy through Purchaser.
            Navigation.notEnoughPopup.SetData(gdd.creditPacks, Purchaser.Instance.Purchase);
            Navigation.notEnoughPopup.SetData(justEnough, Purchaser.Instance.Purchase);
            Navigation.Show(Navigation.notEnoughPopup);
        }

        private void ShowRewardedAd(Action onReward)
        {
            // With ads removed, the reward is granted immediately and no video plays.
            if (AdsRemoved)
            {
                onReward();
                return;
            }
            // A newer request replaces any reward still pending.
            onAdReward = onReward;
            RewardBasedVideoAd.Instance.Show();
        }

        private void OnAdRewarded(object sender, Reward reward)
        {
            onAdReward?.Invoke();
            onAdReward = null;
        }

        private void OnAdClosed(object sender, EventArgs args)
        {
            // Loads the next video each time one closes; Start calls this once to load the first.
            RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), rewardedVideoId);
        }

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            // A failed load with no pending reward, such as the preload at start, stays silent.
            // Otherwise the pending reward is dropped and the player is told.
            if (onAdReward == null) return;
            onAdReward = null;
            ConfirmationPopup.ShowMessage("No video is available right now. " + args.Message);
        }

        private void ClaimAchievement(Achievement achievement)
        {
            // Only unlocked, unclaimed achievements are claimed, so repeated taps do nothing.
            if (achievement.Unlocked && !achievement.Claimed) gdd.ClaimAchievement(achievement);
        }

        private void Notify(string message, Screen screen)
        {
            // Tapping the notification opens the related screen.
            Navigation.notificationPopup.Show(message, () => Navigation.Show(screen));
        }

        /// <summary>Offline catch-up, and the Welcome Back popup for what the stores earned meanwhile.</summary>
        private void WelcomeBack()
        {
            // The data is stepped to the current UTC timestamp before the stores' offline coins
            // are summed.
            gdd.InactiveStep(Timestamp.ToTimestamp(DateTime.UtcNow));
            IntX offlineCoins = 0;
            gdd.stores.ForEach(s => offlineCoins += s.offlineCoins);
            // Nothing earned means no popup; this also runs on every resume from pause.
            if (offlineCoins <= 0) return;

            WelcomeBackPopup popup = Navigation.welcomeBackPopup;
            // Collect plainly (x1), after a rewarded ad (x2), or for welcomeBackDoubleCredits
            // credits (x2). The ad and paid paths hide the popup themselves.
            popup.SetData(offlineCoins, () => CollectOfflineCoins(1), () => ShowRewardedAd(() =>
            {
                CollectOfflineCoins(2);
                popup.Hide();
            }), () =>
            {
                if (gdd.CanPurchase(0, welcomeBackDoubleCredits))
                {
                    // The credits are taken straight from the balance, not through a purchase.
                    gdd.credits.Value -= welcomeBackDoubleCredits;
                    CollectOfflineCoins(2);
                    popup.Hide();
                }
                else ShowNotEnoughCredits(welcomeBackDoubleCredits);
            }, true, true);
            Navigation.Show(popup);
        }

        private void CollectOfflineCoins(long factor)
        {
            foreach (Store store in gdd.stores)
            {
                // Each store's offline coins are scaled and added, then zeroed so they can't be
                // collected twice. For example, 500 coins with factor 2 add 1000.
                gdd.AddCoins(store.offlineCoins.Value * factor);
                store.offlineCoins.Value = 0;
            }
        }

        /// <summary>
        /// The wheel of the day: coins for an hour of sales (at least the minimum), credits from
        /// the daily range and a boost drawn by its chance; the premium triple costs credits.
        /// </summary>
        private void ShowDailyReward()
        {
            IntX coins = gdd.GetDailyRewardCoins();
            // Raised to the data's minimum when an hour of sales comes to less.
            if (coins < gdd.minDailyRewardCoins) coins = gdd.minDailyRewardCoins;
            IntX credits = gdd.dailyRewardCredits.Random();
            // Weighted draw: pick falls between 0 and the total chance. Subtracting each boost's
            // chance in order finds the first that takes pick below zero; with chances 1 and 3, a
            // pick of 2.5 gives the second boost.
            float pick = UnityEngine.Random.value * gdd.boosts.Sum(b => b.dailyRewardChance);
            // Falls back to the last boost when pick stays at or above zero, as happens when value
            // is exactly 1.
            Boost boost = gdd.boosts.FirstOrDefault(b => (pick -= b.dailyRewardChance) < 0) ?? gdd.boosts.Last();

            DailyRewardScreen screen = Navigation.dailyRewardScreen;
            Navigation.Show(screen);
            // The factor the screen passes scales coins and credits but not the boost. The second
            // callback supplies the premium factor: 3 after charging, or 1 when credits fall
            // short.
            screen.SetData(chance => gdd.GiveDailyReward(coins * chance, credits * chance, boost), () =>
            {
                if (!gdd.CanPurchase(0, dailyRewardTripleCredits))
                {
                    ShowNotEnoughCredits(dailyRewardTripleCredits);
                    return 1;
                }
                gdd.credits.Value -= dailyRewardTripleCredits;
                return 3;
            });
            screen.SetRewards(coins, credits, boost);
        }

        private void Save()
        {
            // Records the current UTC time in the data, then flushes PlayerPrefs to disk.
            gdd.RegisterCurrentTime(Timestamp.ToTimestamp(DateTime.UtcNow));
            PlayerPrefs.Save();
        }

        // --------------------
        // CONSTRUCT
        // --------------------
        private void Awake()
        {
            Instance = this;
            // The callbacks are set before Init runs; each notification leads to the related
            // screen when tapped.
            gdd.onStoreReadyToPurchase = () => Notify("A new store can be opened!", Navigation.expansionScreen);
            gdd.onStoreReadyToRebrand = () => Notify("A store is ready to rebrand!", Navigation.rebrandScreen);
            gdd.onResearchCompleted = research => Notify(string.Format("Research {0} is complete!", research.name), Navigation.researchScreen);
            gdd.onStoreUnlocked = store => Notify(string.Format("{0} is open!", store.name), Navigation.expansionScreen);
            gdd.Init();
        }

        private void Start()
        {
            // These handlers are removed again in OnDestroy. The direct OnAdClosed call loads the
            // first video.
            RewardBasedVideoAd.Instance.OnAdRewarded += OnAdRewarded;
            RewardBasedVideoAd.Instance.OnAdClosed += OnAdClosed;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad += OnAdFailedToLoad;
            OnAdClosed(this, EventArgs.Empty);

            // Welcome Back is shown before the daily reward, so when both appear the daily reward
            // sits on top of the stack.
            WelcomeBack();
            if (gdd.CanGiveDailyReward) ShowDailyReward();
        }

        private void Update()
        {
            // The data advances by the frame time before the screens read it, so every screen
            // shows the stepped values.
            gdd.Step(Time.deltaTime);

            NavigationController navigation = Navigation;
            navigation.mainScreen.SetData(gdd);
            navigation.menuScreen.SetData(gdd);
            navigation.boostScreen.SetData(gdd);
            navigation.expansionScreen.SetData(gdd);
            // The genius and upgrade screens only show the active store.
            navigation.geniusScreen.SetData(gdd.ActiveStore);
            navigation.upgradeScreen.SetData(gdd.ActiveStore);
            navigation.rebrandScreen.SetData(gdd.stores);
            navigation.researchScreen.SetData(gdd);
            navigation.achievementScreen.SetData(gdd.achievements, ClaimAchievement);
            // The active entries are copied first, so the table can change while the setters run
            // without breaking the loop.
            foreach (var refresh in refreshes.Where(r => r.Key.gameObject.activeSelf).ToArray()) refresh.Value();

            // Each newly unlocked achievement gets its own notification, leading to the
            // achievement screen.
            foreach (Achievement achievement in gdd.NotifyNewAchievements())
            {
                Notify(string.Format("Achievement {0} unlocked!", achievement.name), navigation.achievementScreen);
            }
        }

        private void OnApplicationPause(bool paused)
        {
            // Pausing saves; resuming runs the offline catch-up and may show Welcome Back again.
            if (paused) Save();
            else WelcomeBack();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        private void OnDestroy()
        {
            // Unhooks the three handlers added in Start.
            RewardBasedVideoAd.Instance.OnAdRewarded -= OnAdRewarded;
            RewardBasedVideoAd.Instance.OnAdClosed -= OnAdClosed;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad -= OnAdFailedToLoad;
        }
    }
}
