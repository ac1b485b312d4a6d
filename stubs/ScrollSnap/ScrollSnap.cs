// Stand-in for ScrollUtil.ScrollSnap: snaps between its items (the children of content, else its own) without drawing.
using UnityEngine;
using UnityEngine.Events;

namespace ScrollUtil
{
    public class ScrollSnap : MonoBehaviour
    {
        public Transform content;

        public UnityEvent onLerpComplete = new UnityEvent();

        public int CurrentIndex { get; private set; }

        bool m_Lerping;

        // The index is clamped to the items; onLerpComplete is called on the next frame.
        public void MoveToIndex(int index)
        {
            int last = (content != null ? content : transform).childCount - 1;
            CurrentIndex = System.Math.Max(0, System.Math.Min(index, last));
            m_Lerping = true;
        }

        public void SnapToNext()
        {
            MoveToIndex(CurrentIndex + 1);
        }

        public void SnapToPrev()
        {
            MoveToIndex(CurrentIndex - 1);
        }

        void Update()
        {
            if (m_Lerping)
            {
                m_Lerping = false;
                onLerpComplete.Invoke();
            }
        }
    }
}
