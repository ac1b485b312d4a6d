// Stand-in for the Unity engine (UnityEngine.EventSystems): plain, deterministic, no rendering.
namespace UnityEngine.EventSystems
{
    // No input module: the host hands pointer events to the handler interfaces itself.
    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;

        // The one set, else the first active one in the world.
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : FindObjectOfType<EventSystem>(); }
            set { s_Current = value; }
        }
    }
}
