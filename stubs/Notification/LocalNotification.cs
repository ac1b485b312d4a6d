// Stand-in for the Android local-notification plugin (LocalNotification): records the calls, shows nothing.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Exact = 1
    }

    // For tests: one line per call, e.g. "Send 1 86400 title: message" or "Cancel 1".
    public static readonly List<string> s_Calls = new List<string>();

    static LocalNotification()
    {
        Engine.OnReset += () => s_Calls.Clear();
    }

    public static int SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound,
        bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        s_Calls.Add("Send " + id + " " + delay + " " + title + ": " + message);
        return id;
    }

    public static void CancelNotification(int id)
    {
        s_Calls.Add("Cancel " + id);
    }
}
