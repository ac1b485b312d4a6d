// Stand-in for the Unity engine (UnityEngine.UI): plain, deterministic, no rendering.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Nothing scrolls: the vertical position is only kept (0 = bottom, 1 = top).
    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
