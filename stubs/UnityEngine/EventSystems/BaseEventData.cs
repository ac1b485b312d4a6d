// Stand-in for the Unity engine (UnityEngine.EventSystems): plain, deterministic, no rendering.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
