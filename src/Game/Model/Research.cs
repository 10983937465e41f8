/*
 * Models a research item bought with coins that unlocks either after counting down unlockTime or
 * at once for credits. Its stage comes from two stored values: the active flag and the remaining
 * time. Every path that reaches the unlocked stage calls the onUnlock callback, so Init must run
 * before any purchase or timer update.
 */
using System;
using ZenroVex.Gdd;
using IntXLib;
using UnityEngine;
using Game.Model.Bindings;

namespace Game.Model
{
    public enum ResearchType
    {
        Revenue, RevenueGlobal, Speed, SpeedGlobal, Fans, FansGlobal, AdRevenue, GeneralTime, SaleTime, SaleRevenue
    }

    [Serializable]
    public class Research : IPurchaseItem, ITimer
    {
        public IntX coinsPrice;
        public PlayerPrefsFloat remainingTime;


        public string name;
        public string sprite;

        public string requiredResearchName;
        public float unlockTime;
        public IntX instantUnlockCredits;

        public PlayerPrefsBool active;
        public ResearchType type;
        public float researchValue;
        public string researchInfo;

        public IntX CoinsPrice => coinsPrice;
        public IntX CreditsPrice => 0;
        /// <summary>
        /// A research can be started only once (while pending), only when the coins suffice and
        /// only after its prerequisite, if any, is unlocked.
        /// </summary>
        public bool CanPurchase => playerCash.CanPurchase(coinsPrice, 0) && Pending && CanUnlock;
        public float RemainingTime => remainingTime;
        public Research RequiredResearch { get; private set; }
        public bool CanUnlock => RequiredResearch == null || RequiredResearch.Unlocked;
        public bool CanPurchaseNow => playerCash.CanPurchase(0, instantUnlockCredits);

        /// <summary>
        /// Pending means not yet bought, InProgress means bought with time left, Unlocked means
        /// bought with the timer at exactly 0.
        /// </summary>
        public bool Pending => !active;
        public bool InProgress => active && remainingTime > 0f;
        public bool Unlocked => active && remainingTime == 0f;


        private IPlayerCash playerCash;
        private Action onUnlock;

        public Research(Row row)
        {
            name = row.ParseString("name");
            sprite = row.ParseString("sprite");
            coinsPrice = row.ParseCoins("coinsPrice");
            unlockTime = row.ParseTime("unlockTime");
            instantUnlockCredits = row.ParseCredits("instantUnlockCredits");
            requiredResearchName = row.ParseString("requiredResearch");
            // Enum.Parse throws when the sheet value is not one of the ResearchType names.
            type = (ResearchType) Enum.Parse(typeof(ResearchType), row.ParseString("researchType"));
            researchValue = row.ParsePercents("researchValue");
            researchInfo = row.ParseString("researchInfo");

            active = new PlayerPrefsBool(string.Format("Research[{0}].Active", name), false);
            remainingTime = new PlayerPrefsFloat(string.Format("Research[{0}].RemainingTime", name), unlockTime);
        }

        /// <summary>
        /// Restarts the timer at unlockTime; a research with unlockTime 0 unlocks on purchase.
        /// </summary>
        public void Purchase()
        {
            active.Value = true;
            remainingTime.Value = unlockTime;

            if(Unlocked)
            {
                onUnlock();
            }
        }

        public void PurchaseInstantly()
        {
            active.Value = true;
            remainingTime.Value = 0f;
            onUnlock();
        }

        /// <summary>
        /// The timer is clamped at 0; onUnlock fires on every call made while unlocked, not only on
        /// the call that finishes the timer.
        /// </summary>
        public void ReduceTimer(float value)
        {
            remainingTime.Value = Mathf.Max(0f, remainingTime - value);
            if(Unlocked)
            {
                onUnlock();
            }
        }

        public void Init(Data data, Action onUnlock)
        {
            playerCash = data;
            // A missing or unmatched name leaves RequiredResearch null, which CanUnlock treats as
            // no prerequisite.
            RequiredResearch = data.researches.Find(r => r.name == requiredResearchName);
            this.onUnlock = onUnlock;
        }
    }
}
