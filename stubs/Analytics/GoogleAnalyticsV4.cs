// Stand-in for the Google Analytics v4 plugin (GoogleAnalyticsV4): records screens and events.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4
{
    static GoogleAnalyticsV4 s_Instance;

    // For tests: what was logged.
    public readonly List<string> m_Screens = new List<string>();
    public readonly List<EventHitBuilder> m_Events = new List<EventHitBuilder>();

    static GoogleAnalyticsV4()
    {
        Engine.OnReset += () => s_Instance = null;
    }

    public static GoogleAnalyticsV4 getInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = new GoogleAnalyticsV4();
        }
        return s_Instance;
    }

    public void LogScreen(string title)
    {
        m_Screens.Add(title);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        m_Events.Add(builder);
    }
}
