// Stand-in for LeanTween: value, move and delayed-call tweens run by the engine's frames, eased.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween
{
    static readonly List<LTDescr> s_Tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.OnFrame += Update;
        Engine.OnReset += () => s_Tweens.Clear();
    }

    public static LTDescr value(float from, float to, float time)
    {
        return Add(new LTDescr(null, time) { m_From = from, m_To = to });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(gameObject, time) { m_MoveFrom = gameObject.transform.position, m_MoveTo = to });
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr(null, delayTime) { m_OnComplete = callback });
    }

    static LTDescr Add(LTDescr tween)
    {
        s_Tweens.Add(tween);
        return tween;
    }

    // Tweens added by a callback start on the next frame; a tween whose GameObject is destroyed is dropped.
    static void Update()
    {
        foreach (LTDescr tween in s_Tweens.ToArray())
        {
            if (tween.m_HasTarget && tween.m_Target == null)
            {
                s_Tweens.Remove(tween);
            }
            else if (tween.Step(Engine.FrameTime))
            {
                s_Tweens.Remove(tween);
                tween.m_OnComplete?.Invoke();
            }
        }
    }
}
