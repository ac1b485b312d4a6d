// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    // No clips: the current state is the last one Play named, else "End" (Rebind returns to it).
    // Triggers change nothing; animation events never fire.
    public class Animator : Behaviour
    {
        const string EndState = "End";

        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        string m_State = EndState;

        [SerializeField]
        RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        // FNV-1a: stable across runs; every name hashed is remembered for Play(int).
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            s_Names[(int)hash] = name;
            return (int)hash;
        }

        public void Play(string stateName)
        {
            m_State = stateName;
        }

        public void Play(int stateNameHash)
        {
            m_State = s_Names.TryGetValue(stateNameHash, out string name) ? name : stateNameHash.ToString();
        }

        public void Rebind()
        {
            m_State = EndState;
        }

        public void StopPlayback()
        {
        }

        public void SetTrigger(string name)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State);
        }
    }
}
