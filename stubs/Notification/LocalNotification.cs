// Stand-in for the Android local-notification plugin (LocalNotification): takes the calls, shows nothing.
using UnityEngine;

public class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Exact = 1
    }

    public static int SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound,
        bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        return id;
    }

    public static void CancelNotification(int id)
    {
    }
}
