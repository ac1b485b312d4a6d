// Stand-in for LeanTween's tween description (LTDescr): one running tween and its callbacks.
using System;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject m_Target;
    internal readonly bool m_HasTarget;
    internal float m_From;
    internal float m_To;
    internal Vector3 m_MoveFrom;
    internal Vector3 m_MoveTo;
    internal Action m_OnComplete;
    Action<float> m_OnUpdate;
    LeanTweenType m_Ease = LeanTweenType.linear;
    readonly float m_Time;
    float m_Passed;

    internal LTDescr(GameObject target, float time)
    {
        m_Target = target;
        m_HasTarget = target != null;
        m_Time = time;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        m_Ease = easeType;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_OnUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        return this;
    }

    // Advances one frame; true when the tween has ended.
    internal bool Step(float deltaTime)
    {
        m_Passed += deltaTime;
        float t = m_Passed >= m_Time - 0.0001f ? 1f : m_Passed / m_Time;
        // Only easeInOutQuad is eased here; LeanTween's other ease types run linear in this stub.
        float e = m_Ease != LeanTweenType.easeInOutQuad ? t : t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        if (m_HasTarget)
        {
            m_Target.transform.position = m_MoveFrom + (m_MoveTo - m_MoveFrom) * e;
        }
        m_OnUpdate?.Invoke(m_From + (m_To - m_From) * e);
        return t >= 1f;
    }
}
