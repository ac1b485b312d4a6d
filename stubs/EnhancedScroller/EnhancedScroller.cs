// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): keeps the delegate's cells (recycled on reload) and jumps between them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public delegate void CellViewSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView);

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType
        {
            immediate,
            linear
        }

        public IEnhancedScrollerDelegate Delegate { get; set; }

        public CellViewSnappedDelegate scrollerSnapped;

        readonly List<EnhancedScrollerCellView> m_CellViews = new List<EnhancedScrollerCellView>();
        readonly List<EnhancedScrollerCellView> m_Recycled = new List<EnhancedScrollerCellView>();
        int m_JumpIndex = -1;
        float m_JumpTimeLeft;
        Action m_JumpComplete;

        // The cells shown are recycled (hidden, kept for GetCellView), then the delegate is asked
        // for every cell.
        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (EnhancedScrollerCellView old in m_CellViews)
            {
                if (old != null)
                {
                    old.gameObject.SetActive(false);
                    m_Recycled.Add(old);
                }
            }
            m_CellViews.Clear();
            if (Delegate == null)
            {
                return;
            }

            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                EnhancedScrollerCellView cellView = Delegate.GetCellView(this, i, i);
                if (cellView != null)
                {
                    cellView.transform.SetParent(transform);
                }
                m_CellViews.Add(cellView);
            }
        }

        // A recycled cell if there is one (one cell prefab here), else a new copy of the prefab.
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView cellView = m_Recycled.Count > 0 ? m_Recycled[0] : Instantiate(cellPrefab);
            m_Recycled.Remove(cellView);
            cellView.gameObject.SetActive(true);
            return cellView;
        }

        // The jump ends after tweenTime seconds of frames (at once when immediate): jumpComplete,
        // then scrollerSnapped are called.
        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true,
            TweenType tweenType = TweenType.immediate, float tweenTime = 0, Action jumpComplete = null)
        {
            m_JumpIndex = dataIndex;
            m_JumpTimeLeft = tweenType == TweenType.immediate ? 0f : tweenTime;
            m_JumpComplete = jumpComplete;
            if (m_JumpTimeLeft <= 0f)
            {
                EndJump();
            }
        }

        void Update()
        {
            if (m_JumpIndex >= 0)
            {
                m_JumpTimeLeft -= Engine.FrameTime;
                if (m_JumpTimeLeft <= 0.0001f)
                {
                    EndJump();
                }
            }
        }

        void EndJump()
        {
            int index = m_JumpIndex;
            Action complete = m_JumpComplete;
            m_JumpIndex = -1;
            m_JumpComplete = null;
            complete?.Invoke();
            EnhancedScrollerCellView cellView = index >= 0 && index < m_CellViews.Count ? m_CellViews[index] : null;
            scrollerSnapped?.Invoke(this, index, index, cellView);
        }
    }
}
