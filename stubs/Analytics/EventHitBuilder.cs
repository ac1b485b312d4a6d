// Stand-in for the Google Analytics v4 plugin (EventHitBuilder): builds an event that is sent nowhere.
public class EventHitBuilder
{
    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        return this;
    }
}
