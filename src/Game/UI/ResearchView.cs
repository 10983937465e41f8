/*
 * Fills a research card from a Research model and passes taps on through a callback. SetData sets
 * the title and the pooled icon, and turns the pending, in-progress and unlocked objects on or off
 * by the model's flags. OnChoose calls the action from the latest SetData.
 */
using System;
using Game.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Research card: pending, in progress with its remaining time, or unlocked.
    /// </summary>
    public class ResearchView : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject pending;
        [SerializeField] private GameObject inProgress;
        [SerializeField] private Text remainingTime;
        [SerializeField] private GameObject unlocked;

        /// <summary>
        /// Replaced on every SetData call.
        /// </summary>
        private Action onChoose;

        // --------------------
        // API
        // --------------------
        public ResearchView SetData(Research model, float realRemainingTime, Action onChoose)
        {
            title.text = model.name;
            icon.sprite = SpritePool.Get(model.sprite);

            pending.SetActive(model.Pending);
            inProgress.SetActive(model.InProgress);
            // Set in every state. For example, 3725 seconds gives 1 hour and 62 % 60 = 2 minutes,
            // so "1h 2m".
            remainingTime.text = TextConverter.GetShortTime(realRemainingTime);
            unlocked.SetActive(model.Unlocked);

            this.onChoose = onChoose;

            // Returns itself so that creating and filling a card can chain.
            return this;
        }

        // --------------------
        // CALLBACKS
        // --------------------
        public void OnChoose()
        {
            onChoose();
        }
    }
}
