// Stand-in for the Unity engine (UnityEngine.EventSystems): plain, deterministic, no rendering.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    // A pointer click the host sends calls the callbacks of the entries (PointerClick is the only type).
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                entry.callback.Invoke(eventData);
            }
        }
    }
}
