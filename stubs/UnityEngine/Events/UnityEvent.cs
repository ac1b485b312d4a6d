// Stand-in for the Unity engine (UnityEngine.Events): plain, deterministic, no rendering.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Run-time listeners only; Invoke calls them in the order they were added.
    public class UnityEvent
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }
}
