// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal int m_Running;

        // The first step runs at once, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return Engine.StartCoroutine(this, methodName, null, false); }
        public Coroutine StartCoroutine(string methodName, object value) { return Engine.StartCoroutine(this, methodName, value, true); }

        // By name: only coroutines started by that name (as Unity).
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName ?? ""); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }
}
