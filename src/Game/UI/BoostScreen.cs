
/*
 * Shows boosts, purchasable boost packs, and a panel for a running boost. SetData creates one view
 * per boost and per pack on first use. While the screen is active, it then rebinds every view to
 * current models and callbacks, fills or hides the active-boost panel, and re-parents views only
 * on orientation change.
 */
using Model = Game.Model;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace Game.UI
{
    public class BoostScreen : Screen
    {
        [SerializeField]
        private BoostView boostPrefab;

        [SerializeField]
        private BoostPackView boostPackPrefab;

        [SerializeField]
        private Transform[] boostLandscapePlaceholders;

        [SerializeField]
        private Transform[] boostPortraitPlaceholders;

        [SerializeField]
        private Transform[] boostPackLandscapePlaceholders;

        [SerializeField]
        private Transform[] boostPackPortraitPlaceholders;

        [SerializeField]
        private GameObject activeBoostGo;

        [SerializeField]
        private GameObject activeBoostTitle;

        [SerializeField]
        private GameObject idleTitle;

        [SerializeField]
        private Text boostTime;

        [SerializeField]
        private Image boostIcon;

        [SerializeField]
        private Text boostRate;

        [SerializeField]
        private Image boostFill;

        private BoostView[] boosts;
        private BoostPackView[] boostPacks;
        private bool isLandscape;

        public void SetData(Model.Data data)
        {
            if (boosts == null)
            {
                boosts = new BoostView[data.boosts.Count];

                for (int i = 0; i < boosts.Length; i++)
                {
                    boosts[i] = Instantiate(boostPrefab, transform);
                }
            }

            if (boostPacks == null)
            {
                boostPacks = new BoostPackView[data.boostPacks.Count];

                for (int i = 0; i < boostPacks.Length; i++)
                {
                    boostPacks[i] = Instantiate(boostPackPrefab, transform);
                }

                // Forced once, when packs are created, because isLandscape starts false and a
                // portrait first layout would otherwise be skipped. This pass places the boosts
                // too.
                Layout(forceTransport : true);
            }

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            for (int i = 0; i < boosts.Length; i++)
            {
                Model.Boost boost = data.boosts[i];
                boosts[i].SetData(boost, () => MainController.Instance.ActivateBoost(boost));
            }

            for (int i = 0; i < boostPacks.Length; i++)
            {
                Model.BoostPack boostPack = data.boostPacks[i];
                // The pack view gets two actions: a store purchase by the pack's PurchaseId
                // through Purchaser, and MainController.PurchaseBoostPack. Which one runs is
                // decided by BoostPackView.
                boostPacks[i].SetData(boostPack, () => Purchaser.Instance.Purchase(boostPack.PurchaseId), () => MainController.Instance.PurchaseBoostPack(boostPack));
            }

            // Takes the first boost with Active set, in list order. When none is active this is
            // null, which hides the panel and shows the idle title.
            Model.Boost activeBoost = data.boosts.Where(b => b.Active).FirstOrDefault();
            activeBoostGo.SetActive(activeBoost != null);
            activeBoostTitle.SetActive(activeBoost != null);
            idleTitle.SetActive(activeBoost == null);

            if (activeBoost != null)
            {
                boostTime.text = TextConverter.GetShortTime(activeBoost.remainingTime);
                // The rate gets an x prefix, so a BoostsRate of 2 reads "x2".
                boostRate.text = string.Format("x{0}", data.BoostsRate);
                boostIcon.sprite = SpritePool.Get(activeBoost.sprite);
                // The fill is remaining time divided by the boost's total time.
                boostFill.fillAmount = activeBoost.remainingTime / activeBoost.time;
            }

            Layout(forceTransport: false);
        }

        private void Layout(bool forceTransport = false)
        {
            if (ZenroVex.OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport)
            {
                return;
            }

            isLandscape = ZenroVex.OrientationChangeHandler.IsLandscape;

            for (int i = 0; i < boosts.Length; i++)
            {
                // Placeholders are indexed directly, so each placeholder array needs at least as
                // many entries as there are views, or the array access throws
                // IndexOutOfRangeException.
                boosts[i].transform.SetParent(ZenroVex.OrientationChangeHandler.IsLandscape ? boostLandscapePlaceholders[i] : boostPortraitPlaceholders[i], false);
            }
            for (int i = 0; i < boostPacks.Length; i++)
            {
                boostPacks[i].transform.SetParent(ZenroVex.OrientationChangeHandler.IsLandscape ? boostPackLandscapePlaceholders[i] : boostPackPortraitPlaceholders[i], false);
            }
        }
    }
}
