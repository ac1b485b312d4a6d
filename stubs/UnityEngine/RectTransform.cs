// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // Anchors sit at the parent's centre: anchoredPosition is the local x and y.
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector2 sizeDelta { get; set; }
    }
}
