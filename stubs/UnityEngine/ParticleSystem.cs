// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // Nothing is drawn.
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
