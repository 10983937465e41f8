/*
 * Runs the daily reward wheel. SetData resets the wheel, logos and buttons and stores the reward
 * and chance callbacks; SetRewards fills the reward labels. TripleReward may raise the chance
 * multiplier before StartWheel spins. After the spin, WheelProcess opens the logo it landed on,
 * reports the chance through onReward, and pops up the reward items and then the take button.
 * TakeRewards plays the claim sound and navigates back.
 */
using DG.Tweening;
using Game.Model;
using IntXLib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    [ExecuteInEditMode]
    public class DailyRewardScreen : Screen
    {
        [SerializeField] private List<Image> itemLogos;
        [SerializeField] private float startWheelPosition = -195;
        [SerializeField] private float endWheelPosition = -45;
        [SerializeField] private Carousel carousel;
        [SerializeField] private RectTransform wheelContainer;
        [SerializeField] private Button startWheelButton;
        [SerializeField] private GameObject premiumChanceButton;
        [SerializeField] private GameObject rewardsInfo;
        [SerializeField] private Transform[] rewardItems;
        [SerializeField] private GameObject takeRewardButton;
        [SerializeField] private Sprite closeSprite;
        [SerializeField] private Sprite openSprite;
        [SerializeField] private Text coins;
        [SerializeField] private Text credits;
        [SerializeField] private Image boost;
        private Action<float> onReward;
        private Func<int> onTryIncreaseChance;
        /// <summary>
        /// The multiplier passed to onReward. It starts at 1 and is replaced only when the chance
        /// callback returns more than 1.
        /// </summary>
        private float currentChance;

        public void SetData(Action<float> onReward, Func<int> onTripleChance)
        {
            this.onReward = onReward;
            onTryIncreaseChance = onTripleChance;
            currentChance = 1;
            itemLogos.ForEach(i => i.sprite = closeSprite);
            carousel.transform.eulerAngles = Vector3.zero;
            wheelContainer.anchoredPosition = Vector3.up * startWheelPosition;
            startWheelButton.enabled = true;
            rewardsInfo.SetActive(false);
            takeRewardButton.SetActive(false);
            premiumChanceButton.SetActive(true);
        }

        public void SetRewards(IntX coins, IntX credits, Boost boost)
        {
            this.coins.text = "$"+TextConverter.GetShortNumber(coins);
            this.credits.text = TextConverter.GetShortNumber(credits);
            this.boost.sprite = SpritePool.Get(boost.sprite);
        }

        public void TripleReward()
        {
            // A result of 1 or less leaves the chance and the premium button as they were, so the
            // player can still spin normally.
            int chance = onTryIncreaseChance();
            if (chance > 1)
            {
                currentChance = chance;
                premiumChanceButton.SetActive(false);
                // Slides the wheel into view as StartWheel does, but leaves the start button
                // enabled.
                wheelContainer.DOAnchorPosY(endWheelPosition, 1);
            }
        }
        public void StartWheel()
        {
            // Disabling the button blocks a second spin while this one runs.
            startWheelButton.enabled = false;
            premiumChanceButton.SetActive(false);
            wheelContainer.DOAnchorPosY(endWheelPosition, 1);

            StartCoroutine(WheelProcess());
        }
        public void TakeRewards()
        {
            SoundEffectsController.Instance.PlayEffect(SoundEffectsTypes.ClaimReward);
            NavigationController.Instance.Back();
        }
        IEnumerator WheelProcess()
        {
            // The integer Random.Range excludes its maximum, so item is 10 to 19 and the spin
            // takes 3 or 4 seconds.
            int item = UnityEngine.Random.Range(10, 20);
            float rotationTime = UnityEngine.Random.Range(3, 5);
            yield return StartCoroutine(carousel.SpinTo(item, rotationTime));
            // Maps the landed item to a logo, counting the other way round. With 8 logos, item 13
            // gives (8 - 5) % 8 = 3 and item 16 gives (8 - 0) % 8 = 0; the outer modulo keeps the
            // index in range.
            itemLogos[(itemLogos.Count - item % itemLogos.Count)% itemLogos.Count].sprite = openSprite;
            // The reward is reported only after the spin has finished.
            onReward(currentChance);

            rewardsInfo.SetActive(true);
            float delay = 0;
            // Each reward pops up 0.2 s after the previous one, and the take button pops up after
            // the last, so it appears only once the whole list is shown.
            foreach (Transform reward in rewardItems)
            {
                StartCoroutine(PopUp(reward, delay, 0.3f));
                delay += 0.2f;
            }
            yield return StartCoroutine(PopUp(takeRewardButton, delay, 0.3f));
        }
    }
}
