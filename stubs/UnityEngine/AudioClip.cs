// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // Silent: every clip lasts PlaceholderLength seconds.
    public class AudioClip : Object
    {
        public const float PlaceholderLength = 4f;

        public float length { get { return PlaceholderLength; } }
    }
}
