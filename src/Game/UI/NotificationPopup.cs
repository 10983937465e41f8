/*
 * Slides a notification banner in from hidePosition to showPosition with DOTween and plays a
 * sound. Once showDuration seconds have passed since the last Show, Update hides the banner. Tap
 * runs the stored callback and hides the banner at once.
 */
namespace Game.UI
{
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class NotificationPopup : Game.Screen
    {
        [SerializeField]
        private RectTransform notification;

        [SerializeField]
        private Text message;

        [SerializeField]
        private Vector2 hidePosition;

        [SerializeField]
        private Vector2 showPosition;

        [SerializeField]
        private float showDuration = 4f;

        public bool busy;

        private bool tapped;

        private float lastShowTime;

        private System.Action onTap;

        public bool Hidden
        {
            get
            {
                // True only once the banner sits exactly at the hide position, so it stays false
                // while the hide tween is still running.
                return this.notification.anchoredPosition == this.hidePosition;
            }
        }

        public void Show(string message, System.Action onTap)
        {
            this.message.text = message;
            
            this.onTap = onTap;
            // The override ignores onClose, so the stored tap callback is the only action tied to
            // this notification.
            this.Show();
        }

        public override void Show(System.Action onClose = null)
        {
            // The banner snaps back to the hidden spot before tweening in, so a second Show
            // restarts the slide instead of going on from wherever the banner is.
            this.notification.anchoredPosition = this.hidePosition;
            this.notification.DOAnchorPos(this.showPosition, 1f);

            SoundEffectsController.Instance.PlayEffect(SoundEffectsTypes.Notification);

            this.lastShowTime = Time.time;
        }

        private void Update()
        {
            // After a banner expires, this is true on every frame, so Hide is called again each
            // frame until the next Show.
            if (this.lastShowTime + this.showDuration <= Time.time)
            {
                this.Hide();
            }
        }

        public void ForceHide()
        {
            // With a show time of zero, the expiry check in Update holds as soon as Time.time
            // reaches showDuration, so the banner stays hidden.
            this.lastShowTime = 0;
            this.notification.anchoredPosition = this.hidePosition;
        }

        public override void Hide()
        {
            this.notification.DOAnchorPos(this.hidePosition, 1f);
        }

        public void Tap()
        {
            this.onTap?.Invoke();
            this.Hide();
        }
    }
}
