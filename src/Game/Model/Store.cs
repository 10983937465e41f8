/*
 * Models a store that is bought and unlocked on a timer like a research, owns the products listed
 * in its "<name> Products" sheet, and accumulates fans from the designs those products own. Fans
 * are kept as an integer scaled by one million so small per-step gains are not lost. Once fans
 * reach a threshold that grows with each rebrand, Rebrand multiplies the stored rebrand rate and
 * resets every product to an empty state. Init must run before purchases, rebrands or price
 * checks, because it supplies the cash source, callbacks and rebrand multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Model.Bindings;
using ZenroVex.Gdd;
using UnityEngine;
using IntXLib;

namespace Game.Model
{
    [Serializable]
    public class Store : IPurchaseItem, ITimer
    {
        /// <summary>
        /// Scale between stored fansPerMillion and whole fans; FansStep multiplies by it and Fans
        /// multiplies back by 1e-6.
        /// </summary>
        const float fanMultiplier = 1000000;

        public IntX coinsPrice;
        public PlayerPrefsFloat remainingTime;
        public PlayerPrefsIntX fansPerMillion;

        public string name;
        public string sprite;
        public PlayerPrefsIntX offlineCoins;

        public string requiredResearchName;
        public float unlockTime;
        public IntX fansRequiredToRebrand;
        public float requiredFansMultiplierBase;
        public float fansGrowthMultiplierBase;

        [NonSerialized] public float rebrandMultiplier;

        public List<Product> products;

        public PlayerPrefsBool active;
        public PlayerPrefsInt rebranded;
        public PlayerPrefsFloat rebrandRate;

        public IntX CoinsPrice => coinsPrice;
        public IntX CreditsPrice => 0;
        /// <summary>
        /// Unlike Research, this does not check Pending through its timer; it only requires the
        /// store not to be active yet.
        /// </summary>
        public bool CanPurchase => !active && playerCash.CanPurchase(coinsPrice, 0) && (RequiredResearch == null || RequiredResearch.Unlocked);
        public float RemainingTime => remainingTime;
        public Research RequiredResearch { get; private set; }
        public bool Pending => !active;
        public bool InProgress => active && remainingTime > 0f;
        public bool Unlocked => active && remainingTime == 0f;
        public IntX Fans => fansPerMillion.Value * 1e-6f;
        /// <summary>
        /// Threshold grows geometrically with rebrands, e.g. 1000 base, factor 2, rebranded 3 gives
        /// 8000.
        /// </summary>
        public IntX FansRequiredToRebrand => fansRequiredToRebrand * Mathf.Pow(requiredFansMultiplierBase, rebranded);
        public bool CanRebrand => Fans >= FansRequiredToRebrand;

        public float PredictedRebrandRate
        {
            get
            {
                // The fan ratio is taken in hundredths through integer division and floored at 1,
                // e.g. 2500 fans against 1000 required gives 250, then 2.5. The bonus is sqrt((2.5
                // - 1) * 0.2) = sqrt(0.3), about 0.548, so the result is about 1.548 times
                // rebrandMultiplier; at or below the threshold it is exactly rebrandMultiplier.
                var fansRatio = Mathf.Max(1, float.Parse(IntX.Divide(Fans * 100, FansRequiredToRebrand, DivideMode.Classic).ToString()) * 0.01f);
                return rebrandMultiplier * (1 + Mathf.Sqrt((fansRatio - 1) * 0.2f));
            }
        }


        private IPlayerCash playerCash;
        private Action onUnlock, onRebrand;

        public Store(Row row, Dictionary<string, Sheet> sheets, List<Research> researches)
        {
            name = row.ParseString("name");
            sprite = row.ParseString("sprite");
            coinsPrice = row.ParseCoins("coinsPrice");

            requiredResearchName = row.ParseString("requiredResearch");

            unlockTime = row.ParseTime("unlockTime");

            fansRequiredToRebrand = row.ParseIntX("fansRequiredToRebrand");
            requiredFansMultiplierBase = row.ParseFloat("requiredFansMultiplierBase", 0f);
            fansGrowthMultiplierBase = row.ParseFloat("fansGrowthMultiplierBase", 0f);

            products = new List<Product>();
            // Dictionary lookup throws KeyNotFoundException when no sheet named after the store
            // exists.
            foreach(Category category in sheets[name + " Products"].GetCategories("name"))
                products.Add(new Product(category, researches));

            fansPerMillion = new PlayerPrefsIntX(string.Format("Store[{0}].FansPerMillion", name), 0);

            // A free store is forced active with no timer below, even when unlockTime is set.
            active = new PlayerPrefsBool(string.Format("Store[{0}].Active", name), unlockTime == 0f && coinsPrice == 0);
            remainingTime = new PlayerPrefsFloat(string.Format("Store[{0}].RemainingTime", name), unlockTime);
            rebranded = new PlayerPrefsInt(string.Format("Store[{0}].Rebranded", name), 0);
            rebrandRate = new PlayerPrefsFloat(string.Format("Store[{0}].RebrandRate", name), 1f);
            offlineCoins = new PlayerPrefsIntX(string.Format("Store[{0}].BackgroundCoins", name), 0);

            if(coinsPrice == 0)
            {
                remainingTime.Value = 0f;
                active.Value = true;
            }
        }

        /// <summary>
        /// The timer is not reset here, so it starts from its stored value, which defaults to
        /// unlockTime; if it is already 0 the store unlocks at once.
        /// </summary>
        public void Purchase()
        {
            active.Value = true;

            if(Unlocked)
                onUnlock();
        }

        public void PurchaseInstantly()
        {
            active.Value = true;
            remainingTime.Value = 0f;

            onUnlock();
        }

        public void ReduceTimer(float value)
        {
            remainingTime.Value = Mathf.Max(0f, remainingTime - value);

            if(Unlocked)
                onUnlock();
        }

        /// <summary>
        /// Adds deltaTime times each owned design's fans, boosted by fansGrowthMultiplierBase to
        /// the power of the rebrand count. For example, deltaTime 0.5, fans 2, base 1.5 and 2
        /// rebrands give 2.25, stored as 2250000. The product filter uses the cached
        /// VariationCount, so it relies on UpdateVariations having run.
        /// </summary>
        public void FansStep(float deltaTime)
        {
            var value = 0f;

            foreach(var product in products.Where(p => p.VariationCount > 0))
            {
                foreach(var design in product.designs.Where(design => design.items > 0))
                {
                    value += deltaTime * design.fans * Mathf.Pow(fansGrowthMultiplierBase, rebranded);
                }
            }

            fansPerMillion.Value += (long)(value * fanMultiplier);
        }

        /// <summary>
        /// The rate is multiplied before the rebrand count increases, so the prediction uses the
        /// threshold the player just reached.
        /// </summary>
        public void Rebrand()
        {
            rebrandRate.Value *= PredictedRebrandRate;
            rebranded.Value++;

            foreach(var product in products)
            {
                // Items are cleared before UpdateVariations, so CoinsPerTap becomes 0 no matter
                // the upgrade level.
                foreach(var d in product.designs)
                    d.items.Value = 0;

                product.UpdateVariations();

                product.upgraded.Value = 0;
                product.SetCooldown(0f);

                // DischargeGenius recalculates prices while the genius counters still hold old
                // values, so UpdateMultipliers runs again once all counters are cleared.
                product.DischargeGenius();
                product.geniusRevenueUpgraded.Value = 0;
                product.geniusTimeUpgraded.Value = 0;

                fansPerMillion.Value = 0;

                product.UpdateMultipliers();
            }

            onRebrand();
        }

        /// <summary>
        /// Products are initialized with a callback that forwards the purchasing product.
        /// </summary>
        public void Init(Data data, Action onUnlock, Action onRebrand, Action<Product> onPurchaseDesign)
        {
            playerCash = data;
            RequiredResearch = data.researches.Find(r => r.name == requiredResearchName);
            products.ForEach(p => p.Init(data, product => onPurchaseDesign(product)));
            this.onUnlock = onUnlock;
            this.onRebrand = onRebrand;
            rebrandMultiplier = data.rebrandRevenueMultiplier;
        }
    }
}
