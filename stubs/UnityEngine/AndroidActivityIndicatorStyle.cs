// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    public enum AndroidActivityIndicatorStyle
    {
        Large = 0
    }
}
