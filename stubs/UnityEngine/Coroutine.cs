// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Coroutine derives from YieldInstruction; this one derives from nothing.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        internal bool m_Done;
        internal int m_Wait;
        internal long m_Frame;
        internal double m_Until;
        internal CustomYieldInstruction m_Custom;
        internal List<Coroutine> m_Waiters;

        internal Coroutine()
        {
        }
    }

    // Scaled time: resumes on the first frame at or after the time asked.
    public sealed class WaitForSeconds
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Resumes in the same frame, after LateUpdate.
    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// Unlike Unity's CustomYieldInstruction, which implements IEnumerator with MoveNext returning
    /// keepWaiting, this stub implements no interface.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting { get { return m_Predicate(); } }
    }
}
