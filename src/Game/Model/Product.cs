/*
 * Models one purchasable product line whose state is read from a category of configuration rows
 * and kept in key-named wrappers built from the product name. Each row becomes a Design; owned
 * design items set how much one completed tap pays, scaled by the upgrade level. Without a genius,
 * Tap starts a cooldown and GetCoins(deltaTime) pays once when it runs out. With a genius,
 * GetCoins(deltaTime) keeps cycling the cooldown and pays for every cycle completed in the step.
 * Init must run before any price check or purchase, because it attaches the player cash, restores
 * saved state and resolves the required research.
 */
using System;
using System.Collections.Generic;
using ZenroVex.Gdd;
using UnityEngine;
using System.Linq;
using IntXLib;
using Game.Model.Bindings;

namespace Game.Model
{
    [Serializable]
    public class Product
    {
        /// <summary>
        /// Derived from the stored counters by UpdateMultipliers and not serialized, so these are
        /// only valid after Init or after a call that refreshes them.
        /// </summary>
        [NonSerialized] public IntX currentUpgradePrice;
        [NonSerialized] public IntX currentGeniusTimeUpgradePrice;
        [NonSerialized] public IntX currentGeniusRevenueUpgradePrice;
        [NonSerialized] public float currentGeniusTimeMultiplier;
        /// <summary>
        /// The revenue multiplier is kept as an IntX measured against a base of 1000000 rather than
        /// as a float.
        /// </summary>
        [NonSerialized] public IntX currentGeniusRevenueMultiplierPerMillion;


        public string name;
        public string sprite;
        public string spritePro;

        public IntX geniusCoinsPrice;
        public IntX geniusCreditsPrice;
        public float geniusUpgradePriceMultiplier;
        public float geniusUpgradeTimeMultiplier;
        public float geniusUpgradeRevenueMultiplier;
        public string geniusSprite;

        /// <summary>
        /// Wrapper keys embed the product name, so two products with the same name share these
        /// stored counters.
        /// </summary>
        public PlayerPrefsInt upgraded;
        public IntX upgradeRate;
        public IntX upgradePrice;
        public IntX upgradeRateIncrement;
        public float upgradePriceMultiplier;

        public List<Design> designs;
        public string requiredResearchName;

        public PlayerPrefsBool genius;
        public PlayerPrefsInt geniusTimeUpgraded;
        public PlayerPrefsInt geniusRevenueUpgraded;

        public PlayerPrefsFloat cooldown;

        public Research RequiredResearch { get; private set; }
        public float Cooldown { get; private set; }
        public bool Genius { get; private set; }
        public IntX CoinsPerTap { get; private set; }
        public int VariationCount => variationCount;
        public int ItemsCount => itemsCount;
        public int MaxItemsCount => maxItemsCount;
        public float TapTime => currentDesign != null ? currentDesign.tapTime : 0;

        /// <summary>
        /// Walks the designs in order and returns the last one of the leading run that has items,
        /// stopping at the first empty design. With item counts [2, 3, 0, 5] it returns designs[1],
        /// not designs[3]; an empty list or an empty first design gives null.
        /// </summary>
        public Design CurrentDesign
        {
            get
            {
                Design item = null;

                for(var i = 0; i < designs.Count; i++)
                {
                    if(designs[i].items > 0)
                    {
                        item = designs[i];
                    }
                    else break;
                }

                return item;
            }
        }

        public bool CanHireGenius => !Genius && VariationCount > 0 && playerCash.CanPurchase(geniusCoinsPrice, 0);
        public bool CanUpgradeGeniusTime => Genius && playerCash.CanPurchase(currentGeniusTimeUpgradePrice, 0);
        public bool CanUpgradeGeniusRevenue => Genius && playerCash.CanPurchase(currentGeniusRevenueUpgradePrice, 0);
        public bool CanUpgrade => VariationCount > 0 && playerCash.CanPurchase(currentUpgradePrice, 0);
        /// <summary>
        /// With no upgrades the rate is 1; after that it jumps to upgradeRate plus one increment
        /// per level, e.g. upgradeRate 2, increment 1, upgraded 3 gives 5.
        /// </summary>
        public IntX CurrentUpgradeRate => upgraded > 0 ? upgradeRate + upgradeRateIncrement * (int)upgraded : 1;

        private IPlayerCash playerCash;
        private int variationCount;
        private int itemsCount;
        private int maxItemsCount;
        /// <summary>
        /// Cached copy of CurrentDesign refreshed by UpdateVariations; TapTime reads this cache, so
        /// it stays stale until UpdateVariations runs again.
        /// </summary>
        private Design currentDesign;



        public Product(Category category, List<Research> researches)
        {
            name = category.ParseString("name");
            sprite = category.ParseString("sprite");
            // The alternate sprite name is the base sprite with the "_pro" suffix.
            spritePro = sprite + "_pro";

            geniusCoinsPrice = category.ParseCoins("geniusCoinsPrice");
            geniusCreditsPrice = category.ParseCredits("geniusCreditsPrice");
            geniusSprite = category.ParseString("geniusSprite");
            geniusUpgradePriceMultiplier = category.ParseFloat("geniusUpgradePriceMultiplier", 0f);
            geniusUpgradeTimeMultiplier = category.ParseFloat("geniusUpgradeTimeMultiplier", 0f);
            geniusUpgradeRevenueMultiplier = category.ParseFloat("geniusUpgradeRevenueMultiplier", 0f);

            requiredResearchName = category.ParseString("requiredResearch");

            upgradeRate = ((Row)category).ParseIntX("upgradeRate");
            upgradePrice = category.ParseCoins("upgradeCoinsPrice");
            upgradeRateIncrement = ((Row)category).ParseIntX("upgradeRateIncrement");
            upgradePriceMultiplier = category.ParseFloat("upgradePriceMultiplier", 0f);

            upgraded = new PlayerPrefsInt(string.Format("Product[{0}].Upgrade", name), 0);
            genius = new PlayerPrefsBool(string.Format("Product[{0}].Genius", name), false);
            geniusTimeUpgraded = new PlayerPrefsInt(string.Format("Product[{0}].Genius.TimeUpgrade", name), 0);
            geniusRevenueUpgraded = new PlayerPrefsInt(string.Format("Product[{0}].Genius.RevenueUpgrade", name), 0);

            cooldown = new PlayerPrefsFloat(string.Format("Product[{0}].Cooldown", name), 0);

            // Each row gets a key made from the product name and its position, so reordering rows
            // moves saved design state to another design.
            var i = 0;
            designs = new List<Design>();

            foreach(Row row in category)
            {
                designs.Add(new Design(row, researches, sprite, spritePro, string.Format("Product[{0}].Design[{1}]", name, i)));
                i++;
            }
        }

        /// <summary>
        /// Only a manual product that is off cooldown starts a cycle; the payout itself comes later
        /// from GetCoins(deltaTime) when the cooldown reaches zero.
        /// </summary>
        public void Tap()
        {
            if(!Genius && Cooldown == 0)
            {
                SetCooldown(TapTime);
            }
        }

        /// <summary>
        /// Writes both the stored wrapper and the in-memory property so they never disagree.
        /// </summary>
        public void SetCooldown(float value)
        {
            cooldown.Value = value;
            Cooldown = value;
        }

        /// <summary>
        /// No price is charged here; callers check CanHireGenius and pay. The guard stops a second
        /// hire from recalculating anything.
        /// </summary>
        public void HireGenius()
        {
            if(!Genius)
            {
                genius.Value = true;
                Genius = true;
                UpdateMultipliers();
            }
        }

        /// <summary>
        /// Upgrade counters are left as they are; Store.Rebrand clears them separately.
        /// </summary>
        public void DischargeGenius()
        {
            genius.Value = false;
            Genius = false;
            UpdateMultipliers();
        }

        public void UpgradeGeniusTime()
        {
            if(Genius)
            {
                geniusTimeUpgraded.Value++;
                UpdateMultipliers();
            }
        }

        public void UpgradeGeniusRevenue()
        {
            if(Genius)
            {
                geniusRevenueUpgraded.Value++;
                UpdateMultipliers();
            }
        }

        /// <summary>
        /// Prices are refreshed first, then CoinsPerTap, since both depend on the new upgrade
        /// level.
        /// </summary>
        public void Upgrade()
        {
            upgraded.Value++;

            UpdateMultipliers();
            UpdateCurrentCoinRevenue();
        }

        /// <summary>
        /// Each price or multiplier is derived from its base value, its growth factor and the
        /// matching counter; the time and revenue prices share the same base and factor, so they
        /// differ only by their own counters.
        /// </summary>
        public void UpdateMultipliers()
        {
            MainController.Instance.CalculateMultiplier(upgradePrice, upgradePriceMultiplier, upgraded, out currentUpgradePrice);
            MainController.Instance.CalculateMultiplier(geniusCoinsPrice, geniusUpgradePriceMultiplier, geniusTimeUpgraded, out currentGeniusTimeUpgradePrice);
            MainController.Instance.CalculateMultiplier(geniusCoinsPrice, geniusUpgradePriceMultiplier, geniusRevenueUpgraded, out currentGeniusRevenueUpgradePrice);
            MainController.Instance.CalculateMultiplier(1f, geniusUpgradeTimeMultiplier, geniusTimeUpgraded, out currentGeniusTimeMultiplier);
            MainController.Instance.CalculateMultiplier((IntX)1000000, geniusUpgradeRevenueMultiplier, geniusRevenueUpgraded, out currentGeniusRevenueMultiplierPerMillion);
        }

        public void UpdateCurrentCoinRevenue()
        {
            CoinsPerTap = GetCoins();
        }

        /// <summary>
        /// maxItemsCount adds maxItems only for designs that own at least one item, e.g. designs
        /// with items [1, 0] and maxItems [10, 25] give 10.
        /// </summary>
        public void UpdateVariations()
        {
            variationCount = designs.Count(d => d.items > 0);
            itemsCount = designs.Sum(d => (int)d.items);
            maxItemsCount = designs.Sum(d => d.items > 0 ? d.maxItems : 0);
            currentDesign = CurrentDesign;
            UpdateCurrentCoinRevenue();
        }

        /// <summary>
        /// Sums coinsBonus times items over owned designs and multiplies by the upgrade rate, e.g.
        /// 2 items at 10 plus 1 item at 50 with no upgrades gives 70.
        /// </summary>
        private IntX GetCoins()
        {
            IntX baseValue = 0;

            foreach(var d in designs.Where(d => d.items > 0))
            {
                baseValue += d.coinsBonus * (int)d.items;
            }

            baseValue *= CurrentUpgradeRate;

            return baseValue;
        }

        /// <summary>
        /// Advances the cooldown by deltaTime and returns the coins earned during this step, which
        /// is 0 when no cycle completes.
        /// </summary>
        public IntX GetCoins(float deltaTime)
        {
            if(Genius)
            {
                // A genius with nothing to produce keeps no pending cycle.
                if(itemsCount == 0)
                {
                    SetCooldown(0f);
                    return 0;
                }

                // The step ends before the current cycle does, so it only shortens the cooldown
                // and falls through to return 0.
                if(Cooldown > deltaTime)
                {
                    SetCooldown(Cooldown - deltaTime);
                }
                else
                {
                    // Spends what is left of the current cycle, counts whole extra cycles in the
                    // remainder, and carries the partial one into the new cooldown. With cooldown
                    // 0.5, deltaTime 3.2 and TapTime 1: remainder 2.7, taps 2, progress 0.7,
                    // cooldown 0.3, and the payout is three taps' worth.
                    deltaTime -= Cooldown;
                    var taps = (int)(deltaTime / TapTime);
                    var tapProgress = deltaTime - taps * TapTime;

                    SetCooldown(TapTime - tapProgress);

                    return GetCoins() * (taps + 1);
                }

            }
            else
            {
                // A manual product pays only on the step where its running cooldown reaches zero;
                // an idle one (cooldown already 0) earns nothing.
                if(Cooldown > 0f)
                {
                    SetCooldown(Mathf.Max(0f, Cooldown - deltaTime));
                    if(Cooldown == 0)
                    {
                        return GetCoins();
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Stored cooldown and genius flag are restored and the derived values rebuilt before the
        /// cash source is attached; the research lookup yields null when no research has the
        /// required name. Each design is given a callback that reports this product, and
        /// CoinsPerTap is recomputed last.
        /// </summary>
        public void Init(Data data, Action<Product> onPurchase)
        {
            SetCooldown(cooldown);
            Genius = genius;
            UpdateVariations();
            UpdateMultipliers();

            playerCash = data;
            RequiredResearch = data.researches.Find(r => r.name == requiredResearchName);
            designs.ForEach(d => d.Init(playerCash, RequiredResearch, () => onPurchase(this)));
            UpdateCurrentCoinRevenue();
        }
    }
}
