// Stand-in for the Unity engine (UnityEngine.UI): plain, deterministic, no rendering.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Nothing scrolls: the normalized position is only kept (0 = bottom/left, 1 = top/right).
    public class ScrollRect : UIBehaviour
    {
        [SerializeField]
        RectTransform m_Content;

        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { m_NormalizedPosition = value; } }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { m_NormalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }
    }
}
