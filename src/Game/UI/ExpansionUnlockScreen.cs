/*
 * Offers ways to shorten a store unlock timer: several partial reductions, an ad, and a finish-now
 * option. timers and credits are parallel arrays. Their last entry belongs to the finish button,
 * and each other entry maps one to one onto a reduce button and its title.
 */
using Game.Model;
using IntXLib;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class ExpansionUnlockScreen : Screen
    {
        [SerializeField] private string titleFormat = "Remove {0}";
        [SerializeField] private Button[] reduceTimerButton;
        [SerializeField] private Text[] reduceTimerTitle;
        [SerializeField] private Button watchAdsButton;
        [SerializeField] private Button finishTimerButton;

        public void SetData(float[] timers, IntX[] credits, IntX maxCredits, Action<float, IntX> onReduceTimer, Action onWatchAds)
        {
            // With three timers, entries 0 and 1 fill reduce buttons 0 and 1, and entry 2 goes to
            // the finish button.
            for (int t = 0; t < timers.Length - 1; t++)
            {
                // Copied because a for-loop variable is shared by all closures; without the copy,
                // every button would read the final value of t.
                int index = t;
                reduceTimerButton[t].onClick.RemoveAllListeners();
                // Back runs before onReduceTimer, so the screen closes first.
                reduceTimerButton[t].onClick.AddListener(() => {
                    NavigationController.Instance.Back();
                });

                reduceTimerButton[t].onClick.AddListener(() => {
                    onReduceTimer(timers[index], credits[index]);
                });

                reduceTimerButton[t].GetComponentInChildren<Text>().text = TextConverter.GetFullNumber(credits[index]);
                reduceTimerTitle[t].text = string.Format(titleFormat, TextConverter.GetFullTime(timers[index]));
            }

            // The label says Free when ads are removed, but either way the click goes to
            // onWatchAds.
            watchAdsButton.GetComponentInChildren<Text>().text = MainController.Instance.AdsRemoved ? "Free" : "Watch Ad";
            watchAdsButton.onClick.RemoveAllListeners();
            watchAdsButton.onClick.AddListener(() => {
                onWatchAds();
            });

            finishTimerButton.onClick.RemoveAllListeners();
            finishTimerButton.onClick.AddListener(() => {
                NavigationController.Instance.Back();
            });

            finishTimerButton.onClick.AddListener(() => {
                onReduceTimer(timers[timers.Length - 1], credits[timers.Length - 1]);
            });
            finishTimerButton.GetComponentInChildren<Text>().text = TextConverter.GetFullNumber(credits[timers.Length - 1]);
        }
    }
}
