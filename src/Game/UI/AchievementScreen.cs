
/*
 * Shows one AchievementView per achievement in a scroll view, with separate landscape and portrait
 * layouts. The first SetData call creates and places the views. Later calls refresh the existing
 * views and move them only when orientation changed, so the model list must keep at least its
 * first length and order.
 */
using Model = Game.Model;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace Game.UI
{
    public class AchievementScreen : Screen
    {
        [SerializeField]
        private AchievementView achievementPrefab;

        [SerializeField]
        private Transform[] landscapePlaceholders;

        [SerializeField]
        private Transform[] portraitPlaceholders;

        [SerializeField]
        private RectTransform landscapeContent;

        [SerializeField]
        private RectTransform portraitContent;

        [SerializeField]
        private ScrollRect scrollRect;

        private AchievementView[] achievements;
        private bool isLandscape;

        public void SetData(List<Model.Achievement> achievementModels, Action<Model.Achievement> onClaim)
        {
            if (achievements == null)
            {
                achievements = new AchievementView[achievementModels.Count];

                for (int i = 0; i < achievements.Length; i++)
                {
                    Model.Achievement model = achievementModels[i];

                    // model is declared inside the loop, so each claim callback captures its own
                    // achievement rather than the last one.
                    achievements[i] = Instantiate(achievementPrefab, transform).Init(model, () =>
                    {
                        onClaim(model);
                    });
                }

                // Forced because isLandscape starts false; in portrait, Layout's early return
                // would otherwise leave the new views under this transform.
                Layout(forceTransport: true);
            }

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            for (int i = 0; i < achievements.Length; i++)
            {
                var model = achievementModels[i];
                achievements[i].SetData(model);
            }

            Layout(forceTransport: false);
        }

        private void Layout(bool forceTransport = false)
        {
            if (ZenroVex.OrientationChangeHandler.IsLandscape == isLandscape && !forceTransport)
            {
                return;
            }

            isLandscape = ZenroVex.OrientationChangeHandler.IsLandscape;

            scrollRect.content = ZenroVex.OrientationChangeHandler.IsLandscape ? landscapeContent : portraitContent;

            for (int i = 0; i < achievements.Length; i++)
            {
                // Placeholders are reused modulo their count: with 5 achievements and 3
                // placeholders, achievements 3 and 4 go to placeholders 0 and 1. Passing false
                // keeps the view's local transform under its new parent.
                achievements[i].transform.SetParent(ZenroVex.OrientationChangeHandler.IsLandscape ? landscapePlaceholders[i % landscapePlaceholders.Length] : portraitPlaceholders[i % portraitPlaceholders.Length], false);
            }
        }
    }
}
