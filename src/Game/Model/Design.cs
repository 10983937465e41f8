/*
 * Describes one purchasable design: its prices, coin bonus, sprites, fan count and an item limit,
 * with the owned count persisted under a key built from the given prefix. Init must supply the
 * player's wallet, an optional required research and a purchase callback before CanPurchase or
 * Purchase is used.
 */
using Game.Model.Bindings;
using IntXLib;
using ZenroVex.Gdd;
using System;
using UnityEngine;

namespace Game.Model
{
    [Serializable]
    public class Design : IPurchaseItem
    {
        public IntX coinsPrice;
        public IntX creditsPrice;
        public IntX coinsBonus;
        public string sprite;
        public string upgradedSprite;
        public string overlaySprite;
        public long fans;
        public int maxItems;
        public float tapTime;
        public PlayerPrefsInt items;
        Action onPurchase;
        IPlayerCash playerCash;

        public IntX CoinsPrice => coinsPrice;
        public IntX CreditsPrice => creditsPrice;

        public bool CanPurchase
        {
            // Purchasable while below maxItems, affordable in both currencies and, when a research
            // is required, only after that research is unlocked.
            get => items < maxItems && playerCash.CanPurchase(coinsPrice, creditsPrice) && (RequiredResearch == null || RequiredResearch.Unlocked);
        }

        public Research RequiredResearch { get; private set; }

        public Design(Row row, System.Collections.Generic.List<Research> researches, string sprite, string upgradedSprite, string prefix)
        {
            this.overlaySprite = row.ParseString("overlaySprite");
            this.coinsPrice = row.ParseCoins("coinsPrice");
            this.creditsPrice = row.ParseCredits("creditsPrice");
            this.coinsBonus = row.ParseCoins("coinsBonus");
            this.fans = row.ParseInt("fans", 0);
            this.tapTime = row.ParseTime("tapTime");
            this.maxItems = row.ParseInt("maxItems", 0);
            this.items = new PlayerPrefsInt(prefix + ".Items", 0);
            this.sprite = sprite;
            this.upgradedSprite = upgradedSprite;
        }

        public void Purchase()
        {
            // Clamps the count at maxItems, then calls the purchase callback even if the count was
            // already at the limit.
            items.Value = Mathf.Min(items.Value + 1, maxItems);
            onPurchase();
        }

        /// <summary>
        /// The caller handles payment, so this applies the same effect as Purchase.
        /// </summary>
        public void PurchaseInstantly()
        {
            Purchase();
        }

        public void Init(IPlayerCash playerCash, Research requiredResearch, Action onPurchase)
        {
            this.playerCash = playerCash;
            this.RequiredResearch = requiredResearch;
            this.onPurchase = onPurchase;
        }
    }

}
