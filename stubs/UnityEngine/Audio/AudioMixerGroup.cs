// Stand-in for the Unity engine (UnityEngine.Audio): plain, deterministic, no sound.
namespace UnityEngine.Audio
{
    // Named by its path in the mixer, e.g. "Master/SFX".
    public class AudioMixerGroup : Object
    {
    }
}
