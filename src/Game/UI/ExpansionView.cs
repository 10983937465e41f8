/*
 * Renders one store expansion card and picks its controls from the store's state: an open button
 * once unlocked, an unlock button with the coin price, an unlock-now button and progress bar while
 * unlocking, and a research requirement line. The three buttons forward to the callbacks passed to
 * SetData.
 */
using Game.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI {

    public class ExpansionView : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Image logo;
        [SerializeField] private Button openButton;
        [SerializeField] private Button unlockButton;
        [SerializeField] private Button unlockNowButton;
        [SerializeField] private GameObject progress;
        [SerializeField] private Image progressBarFill;
        [SerializeField] private Text progressStatus;
        [SerializeField] private Text requirements;
        
        private System.Action onChooseStore;
        private System.Action onPurchase;
        private System.Action onUnlockNow;

        // --------------------
        // INTERNAL
        // --------------------

        [SerializeField] private string unlockTextFormat = "Unlock for {0} coins";
        [SerializeField] private string progressBarText = "{0}";

        // --------------------
        // API
        // --------------------
        public ExpansionView SetData(Store model, System.Action onChooseStore, System.Action onPurchase, System.Action onUnlockNow, float realRemainingTime) {
            title.text = model.name;
            logo.sprite = SpritePool.Get(model.sprite);
            unlockButton.GetComponentInChildren<Text>().text = string.Format(unlockTextFormat, TextConverter.GetFullNumber(model.CoinsPrice));

            this.onChooseStore = onChooseStore;
            this.onPurchase = onPurchase;
            this.onUnlockNow = onUnlockNow;

            // The requirement line shows only while a required research exists and is still
            // locked.
            if (model.RequiredResearch != null && !model.RequiredResearch.Unlocked) {
                requirements.text = "Research " + model.RequiredResearch.name;
                requirements.gameObject.SetActive(true);
            }
            else requirements.gameObject.SetActive(false);

            openButton.gameObject.SetActive(model.Unlocked);
            // The unlock button needs an inactive store whose research requirement is absent or
            // met; when CanPurchase is false it is dimmed to half alpha and cannot be pressed.
            unlockButton.gameObject.SetActive(!model.active && ((model.RequiredResearch == null)||(model.RequiredResearch != null && model.RequiredResearch.Unlocked)));
            unlockButton.interactable = model.CanPurchase;
            unlockButton.GetComponent<Graphic>().color = unlockButton.GetComponent<Graphic>().color.WithAlpha(model.CanPurchase ? 1 : 0.5f);
            unlockNowButton.gameObject.SetActive(model.InProgress);
            
            progress.SetActive(model.InProgress);
            // The fill grows as time runs down: unlockTime 600 and remainingTime 150 give 0.75.
            progressBarFill.fillAmount = 1 - model.remainingTime / model.unlockTime;
            // The label uses the realRemainingTime argument, not the model field that drives the
            // bar.
            progressStatus.text = string.Format(progressBarText, TextConverter.GetShortTime(realRemainingTime));

            
            return this;
        }

        // --------------------
        // CALLBACKS
        // --------------------
        public void OnChooseStore() {
            onChooseStore();
        }

        public void OnPurchase() {
            onPurchase();
        }

        public void OnUnlockNow() {
            onUnlockNow();
        }
    }

}
