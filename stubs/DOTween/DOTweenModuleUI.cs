// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): RectTransform tweens.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// DOAnchorPosX and DOAnchorPosY change only their axis.
    /// </summary>
    public static class DOTweenModuleUI
    {
        /// <summary>
        /// Unlike DOTween, whose version takes an optional snapping flag that rounds values to
        /// whole numbers, this stub has no such parameter and never snaps.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = target.anchoredPosition;
            return new Tweener(target, duration, t => target.anchoredPosition = t == 1f ? endValue : start + (endValue - start) * t);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return target.DOAnchorPosAxis(0, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return target.DOAnchorPosAxis(1, endValue, duration);
        }

        private static Tweener DOAnchorPosAxis(this RectTransform target, int axis, float endValue, float duration)
        {
            float start = axis == 0 ? target.anchoredPosition.x : target.anchoredPosition.y;
            return new Tweener(target, duration, t => {
                float value = t == 1f ? endValue : start + (endValue - start) * t;
                Vector2 position = target.anchoredPosition;
                if (axis == 0) position.x = value;
                else position.y = value;
                target.anchoredPosition = position;
            });
        }
    }
}
