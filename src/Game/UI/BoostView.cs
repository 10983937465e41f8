/*
 * Displays one owned boost with icon, rate, minutes and count, colors the rate by threshold, and
 * plays effects on activation only when the callback reports success.
 */
using System;
using Game.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI {

    public class BoostView : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text rate;
        [SerializeField] private Text time;
        [SerializeField] private Text count;
        [SerializeField] private int[] rateKey;
        [SerializeField] private Color[] rateColor;

        private Func<bool> onActivate;

        // --------------------
        // API
        // --------------------
        public BoostView SetData(Boost model, Func<bool> onActivate) {
            rate.Format(model.rate);
            int greatest = 0; int index = 0;
            // rateKey is read as upper bounds in order; the rate takes the color of the first
            // bound it does not exceed while being above the previous one. With keys {2, 5, 10}
            // and rate 3, index 1 matches; a rate above the last key leaves the color as it was.
            for (; index < rateColor.Length && index < rateKey.Length; index++) {
                if (model.rate > greatest && model.rate <= rateKey[index]) {
                    rate.color = rateColor[index];
                }
                greatest = rateKey[index];
            }
            // Seconds become whole minutes, truncated: 150 gives 2.
            time.Format((int)(model.time / 60f));
            count.text = model.count.ToString();
            icon.sprite = SpritePool.Get(model.sprite);

            this.onActivate = onActivate;

            return this;
        }

        // --------------------
        // CALLBACKS
        // --------------------
        public void OnActivate() {
            if (onActivate()) {
                EffectsController.Instance.TransformEffect(icon.transform, EffectType.Rolling);
                EffectsController.Instance.ShowBoostCollectionEffect(transform.position);
            }
        }
    }

}
