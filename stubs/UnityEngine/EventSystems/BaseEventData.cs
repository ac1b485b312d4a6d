// Stand-in for the Unity engine (UnityEngine.EventSystems): plain, deterministic, no rendering.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; private set; }
        public bool used { get; private set; }

        public void Use()
        {
            used = true;
        }
    }
}
