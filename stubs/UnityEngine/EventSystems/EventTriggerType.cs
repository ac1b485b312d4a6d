// Stand-in for the Unity engine (UnityEngine.EventSystems): plain, deterministic, no rendering.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerClick = 4
    }
}
