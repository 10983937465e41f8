/*
 * On Start, initializes the OneSignal SDK with the Inspector-set app id and attaches the
 * opened-notification callback. It then sets notifications that arrive while the app is in focus
 * to show as notifications.
 */
using UnityEngine;

namespace Game
{
    public class NotificationController : MonoBehaviour
    {
        [SerializeField]
        private string appId = "YOUR_ONESIGNAL_APP_ID";

        private void Start()
        {
            OneSignal.StartInit(appId, null).HandleNotificationOpened(HandleNotificationOpened).EndInit();
            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
        }

        private static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
        }
    }
}
