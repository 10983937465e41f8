/*
 * Shows and hides a UI panel with an entrance effect chosen in the inspector, and gives subclasses
 * a coroutine that pops child elements in one at a time. Show stores a close callback, activates
 * the object and starts a DOTween; Hide runs that callback, then deactivates the object either at
 * once or after a slide out. The slide effects read the screen size from NavigationController,
 * whose instance must exist.
 */
using System;
using UnityEngine;
using System.Collections;
using Game.UI;
using DG.Tweening;

namespace Game {

    public class Screen : MonoBehaviour {

        private Action onClose;
        [SerializeField] private ScreenEffect showEffect;
        [SerializeField] private bool animatedHiding;
        [SerializeField] private float transitionDuration = 0.5f;

        // --------------------
        // API
        // --------------------
        public virtual void Show(Action onClose = null) {
            this.onClose = onClose;
            
            gameObject.SetActive(true);
            // Scale starts at zero so Linear and Bubble grow from nothing; None and both tab
            // effects reset it to one.
            transform.localScale = Vector3.zero;
            switch(showEffect) {
                case ScreenEffect.None:
                transform.localScale = Vector3.one;
                break;

                case ScreenEffect.Linear:
                transform.DOScale(1, transitionDuration).SetEase(Ease.Linear);
                break;

                case ScreenEffect.Bubble:
                transform.DOScale(1, transitionDuration).SetEase(Ease.OutBack);
                break;

                case ScreenEffect.Tab:
                transform.localScale = Vector3.one;
                // Tab starts one screen height below its anchor and slides up to y = 0; RightTab
                // starts one screen width to the right and slides left.
                GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -NavigationController.Instance.ScreenSize.y);
                GetComponent<RectTransform>().DOAnchorPosY(0, transitionDuration).SetEase(Ease.Linear);
                break;
                
                case ScreenEffect.RightTab:
                transform.localScale = Vector3.one;
                GetComponent<RectTransform>().anchoredPosition = new Vector2(NavigationController.Instance.ScreenSize.x, 0);
                GetComponent<RectTransform>().DOAnchorPosX(0, transitionDuration).SetEase(Ease.Linear);
                break;
            }
        }
        
        public virtual void Hide() {

            // The callback runs before hiding and is kept, so each further Hide invokes it again
            // until the next Show replaces it.
            if (onClose != null) onClose();

            if (animatedHiding) StartCoroutine(Hiding());
            else gameObject.SetActive(false);
        }

        private IEnumerator Hiding() {
            // Only RightTab animates out; every other effect deactivates at once.
            switch(showEffect) {
                case ScreenEffect.None:
                case ScreenEffect.Bubble:
                case ScreenEffect.Linear:
                case ScreenEffect.Tab:
                    gameObject.SetActive(false);
                break;
                case ScreenEffect.RightTab:
                    GetComponent<RectTransform>().DOAnchorPosX(NavigationController.Instance.ScreenSize.x, transitionDuration).SetEase(Ease.Linear);
                    // Waiting the tween's length before deactivating lets the slide finish on
                    // screen.
                    yield return new WaitForSeconds(transitionDuration);
                    gameObject.SetActive(false);
                break;
            }
        }

        /// <summary>
        /// Grows t from zero with a 0.3 s OutBack tween after an optional delay; the final pause
        /// lets a caller yield on several PopUps in turn, and the default pause matches the tween
        /// length.
        /// </summary>
        protected IEnumerator PopUp(Transform t, float delay = 0, float pause = 0.3f) {
            t.gameObject.SetActive(true);
            t.localScale = Vector3.zero;
            if (delay > 0) yield return new WaitForSeconds(delay);
            t.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(pause);
        }

        protected IEnumerator PopUp(GameObject t, float delay = 0, float pause = 0.3f) {
            return PopUp(t.transform, delay, pause);
        }
    }

}
