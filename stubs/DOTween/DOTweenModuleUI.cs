// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): RectTransform tweens.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// With snapping the values are rounded to whole numbers. DOAnchorPosX and DOAnchorPosY
    /// change only their axis.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 start = target.anchoredPosition;
            return new Tweener(target, duration, t => {
                Vector2 position = t == 1f ? endValue : start + (endValue - start) * t;
                target.anchoredPosition = new Vector2(Snap(position.x, snapping), Snap(position.y, snapping));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.anchoredPosition.x;
            return new Tweener(target, duration, t => {
                Vector2 position = target.anchoredPosition;
                position.x = Snap(t == 1f ? endValue : start + (endValue - start) * t, snapping);
                target.anchoredPosition = position;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float start = target.anchoredPosition.y;
            return new Tweener(target, duration, t => {
                Vector2 position = target.anchoredPosition;
                position.y = Snap(t == 1f ? endValue : start + (endValue - start) * t, snapping);
                target.anchoredPosition = position;
            });
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }
}
