// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): Transform tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tweener(target, duration, t => target.localScale = t == 1f ? endValue : start + (endValue - start) * t);
        }

        /// <summary>
        /// Tweens localEulerAngles: Fast turns each axis the shortest way (at most 180 degrees),
        /// FastBeyond360 by the plain difference (so 0 to -360 is a full turn).
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = target.localEulerAngles;
            Vector3 turn = endValue - start;
            if (mode == RotateMode.Fast)
                turn = new Vector3(Shortest(turn.x), Shortest(turn.y), Shortest(turn.z));

            return new Tweener(target, duration, t => target.localEulerAngles = t == 1f ? endValue : start + turn * t);
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                return angle - 360f;
            if (angle < -180f)
                return angle + 360f;
            return angle;
        }
    }
}
