// Stand-in for the OneSignal push service (legacy v2 Unity SDK API): records the registration, delivers nothing.

/// <summary>
/// StartInit(...).HandleNotificationOpened(...).EndInit() registers the app id and the handler.
/// No notification ever arrives by itself.
/// </summary>
public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class UnityBuilder
    {
        internal string appID;
        internal NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            AppId = appID;
            NotificationOpenedHandler = notificationOpenedDelegate;
        }
    }

    /// <summary>
    /// The app id registered by the last EndInit (null before).
    /// </summary>
    public static string AppId { get; private set; }

    /// <summary>
    /// The opened-notification handler registered by the last EndInit.
    /// </summary>
    public static NotificationOpened NotificationOpenedHandler { get; private set; }

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        UnityBuilder builder = new UnityBuilder();
        builder.appID = appID;
        return builder;
    }
}

/// <summary>
/// What a handler gets when a notification is opened.
/// </summary>
public class OSNotificationOpenedResult
{
}
