// Stand-in for the Google Analytics v4 plugin (GoogleAnalyticsV4): takes screens and events, sends nothing.
public class GoogleAnalyticsV4
{
    static GoogleAnalyticsV4 s_Instance;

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
    }

    public void LogEvent(EventHitBuilder builder)
    {
    }
}
