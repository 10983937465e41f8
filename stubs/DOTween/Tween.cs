// Stand-in for DOTween's tweens (DG.Tweening): Tween, Tweener, Ease, RotateMode and the frame loop that runs them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutBack,
        OutQuad
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        /// <summary>
        /// DOTween's default ease.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
    }

    /// <summary>
    /// Runs from creation (the start value is taken then) and advances with the frame loop; after
    /// its duration it ends exactly on the end value. A tween whose target has been destroyed is
    /// dropped.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action<float> apply;
        private float elapsed;

        /// <summary>
        /// apply gets the eased progress; 1 exactly means the end, where it must set the end value
        /// itself (start + (end - start) * 1 can be off by a rounding error).
        /// </summary>
        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            DOTweenComponent.Add(this);
        }

        /// <summary>
        /// False once the tween is over.
        /// </summary>
        internal bool Advance(float deltaTime)
        {
            if (target == null)
                return false;

            elapsed += deltaTime;
            if (elapsed >= duration) {
                apply(1f);
                return false;
            }

            apply(Evaluate(elapsed / duration));
            return true;
        }

        private float Evaluate(float t)
        {
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float overshoot = 1.70158f;
                    t -= 1f;
                    return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }

    /// <summary>
    /// The hidden behaviour on "[DOTween]" (made with the first tween) whose Update advances every
    /// live tween by Time.deltaTime.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();
        private static DOTweenComponent instance;

        internal static void Add(Tweener tween)
        {
            if (instance == null)
                instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();

            tweens.Add(tween);
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tweener tween in tweens.ToArray()) {
                if (!tween.Advance(deltaTime))
                    tweens.Remove(tween);
            }
        }
    }
}
