// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        public AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        public bool IsName(string name)
        {
            return name == m_Name;
        }
    }
}
