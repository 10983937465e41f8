/*
 * Fills one achievement row: Init writes the fixed texts, icon and claim callback, SetData
 * switches between the locked, claimable and claimed looks, and Claim plays a sound before running
 * the callback. Both setters return the view for chaining.
 */
using System;
using Game.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI {

    public class AchievementView : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Text rewards;
        [SerializeField] private Image icon;
        [SerializeField] private GameObject lockedIcon;
        [SerializeField] private GameObject unlockedIcon;
        [SerializeField] private GameObject claimIcon;
        [SerializeField] private Color unlockedBackgroundColor;
        [SerializeField] private Color claimBackgroundColor;
        
        private Action onClaim;

        [SerializeField] private string rewardCoinsFormat = "{0} coins";
        [SerializeField] private string rewardBoostsFormat = ", {0} - {1}x boost {2}";

        // --------------------
        // API
        // --------------------
        public AchievementView Init(Achievement model, Action onClaim) {
            title.text = model.name;
            // Example: 1500 coins and one reward boost gives "1.50K coins, 2 - 3x boost 3m 0s"
            // style text per boost.
            string rewardText = string.Format(rewardCoinsFormat, TextConverter.GetShortNumber(model.rewardCoins));
            // One boost segment is appended per reward boost, with count, rate and short duration
            // filling the three placeholders.
            foreach (var b in model.rewardBoosts) {
                rewardText += string.Format(rewardBoostsFormat, b.count, b.boost.rate, TextConverter.GetShortTime(b.boost.time));
            }
            rewards.text = rewardText;
            icon.sprite = SpritePool.Get(model.icon);

            this.onClaim = onClaim;

            return this;
        }

        public AchievementView SetData(Achievement model) {
            // Locked shows only the lock; unlocked but unclaimed shows the claim icon, enables the
            // button and uses the claim background; claimed shows the unlocked icon and disables
            // the button. A locked row keeps its current background color.
            lockedIcon.SetActive(!model.Unlocked);
            claimIcon.SetActive(model.Unlocked && !model.Claimed);
            unlockedIcon.SetActive(model.Claimed);
            GetComponent<Button>().enabled = model.Unlocked && !model.Claimed;
            if (model.Unlocked) {
                GetComponent<Image>().color = model.Claimed ? unlockedBackgroundColor : claimBackgroundColor;
            }

            return this;
        }
        
        // --------------------
        // CALLBACKS
        // --------------------
        public void Claim()
        {
            // Relies on Init having set onClaim; the button is enabled only while the achievement
            // is claimable.
            SoundEffectsController.Instance.PlayEffect(SoundEffectsTypes.ClaimReward);
            onClaim();
        }
    }

}
