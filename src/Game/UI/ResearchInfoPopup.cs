/*
 * Fills a research detail popup: icon, texts, remaining time and three buttons. Coins and credits
 * unlock a pending research, and ads shorten one in progress. SetData keeps the callbacks passed
 * to it, and the button handlers OnPurchase, OnPurchaseNow and OnShowAds call them. Which buttons
 * show depends on whether the research is pending or in progress. A locked prerequisite disables
 * both purchase buttons.
 */
namespace Game.UI
{
    using System;
    using Game.Model;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResearchInfoPopup : Game.Screen
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text info;

        [SerializeField]
        private string coinsButtonFormat = "{0} coins";

        [SerializeField]
        private string timeFormat = " ({0})";

        [SerializeField]
        private string unlockNowFormat = "{0} - Unlock Now";

        [SerializeField]
        private string remainingTimeFormat = "Time to unlock: {0}";

        [SerializeField]
        private string adsButtonFormat = "Remove {0}";

        [SerializeField]
        private Text remainingTimeText;

        [SerializeField]
        private Text requiredResearch;

        [SerializeField]
        private Color highlightColor = Color.green;

        [SerializeField]
        private Button coinsButton;
        
        [SerializeField]
        private Button creditsButton;
        
        [SerializeField]
        private Button adsButton;

        public Transform TutorialTarget
        {
            // Gives tutorials the coins button, which they point at.
            get { return this.coinsButton.transform; }
        }
        
        private Action onPurchase;
        
        private Action onPurchaseNow;

        private Action onShowAds;

        public void SetData(Research model, Action onPurchase, Action onPurchaseNow, Action onShowAds, float reduceTimeByAds, float realRemainingTime)
        {
            this.icon.sprite = SpritePool.Get(model.sprite);

            this.title.text = model.name;
            // The research text gets the highlight colour's code as its {0} argument, so it can
            // colour parts of itself.
            this.info.text = string.Format(model.researchInfo, TextConverter.GetColorCode(highlightColor));

            coinsButton.gameObject.SetActive(model.Pending);
            // A pending research with no credit price gets no instant-unlock button.
            creditsButton.gameObject.SetActive(model.Pending && model.instantUnlockCredits > 0);
            // The ads label shows how much time one ad removes, for example "Remove {0}" with the
            // formatted reduceTimeByAds.
            adsButton.GetComponentInChildren<Text>().text = string.Format(adsButtonFormat, TextConverter.GetFullTime(reduceTimeByAds));
            adsButton.gameObject.SetActive(model.InProgress);

            bool hasRequiredResearch = false;

            // A prerequisite blocks purchases only while it is still locked. With none, or with it
            // unlocked, the line is blanked.
            if (model.RequiredResearch == null || model.RequiredResearch.Unlocked)
            {
                this.requiredResearch.text = string.Empty;
            }
            else
            {
                this.requiredResearch.text = "Research " + model.RequiredResearch.name;
                hasRequiredResearch = true;
            }

            this.remainingTimeText.gameObject.SetActive(model.InProgress);
            // The text is set even when it is hidden, which is harmless because only InProgress
            // shows it.
            this.remainingTimeText.text = string.Format(this.remainingTimeFormat, TextConverter.GetFullTime(realRemainingTime));

            if (model.Pending)
            {
                coinsButton.GetComponentInChildren<Text>().text = string.Format(this.coinsButtonFormat, TextConverter.GetShortNumber(model.CoinsPrice));
                // Researches with a nonzero unlock time add the remaining time, giving a label
                // like "{price} coins ({time})" built from the two formats. Both this and the
                // remaining-time line use realRemainingTime.
                if (model.unlockTime > 0)
                {
                    coinsButton.GetComponentInChildren<Text>().text += string.Format(this.timeFormat, TextConverter.GetFullTime(realRemainingTime));
                }
                creditsButton.GetComponentInChildren<Text>().text = string.Format(this.unlockNowFormat, TextConverter.GetShortNumber(model.instantUnlockCredits));

                // Coins also need CanPurchase, while credits are gated only by the prerequisite.
                this.coinsButton.interactable = model.CanPurchase && !hasRequiredResearch;
                this.creditsButton.interactable = !hasRequiredResearch;

                // The purchase callbacks are replaced only for a pending research. Otherwise the
                // ones from an earlier call are kept, and their buttons are hidden.
                this.onPurchase = onPurchase;
                this.onPurchaseNow = onPurchaseNow;
            }

            // Always replaced, even when the ads button is hidden because the research is not in
            // progress.
            this.onShowAds = onShowAds;
        }

        public void OnPurchase()
        {
            // Calls whatever callback the last pending SetData stored. It throws if no such call
            // has happened yet.
            this.onPurchase();
        }

        public void OnPurchaseNow()
        {
            this.onPurchaseNow();
        }

        public void OnShowAds()
        {
            // Runs the callback from the latest SetData, which hands over the ad request to the
            // caller.
            this.onShowAds();
        }
    }
}
