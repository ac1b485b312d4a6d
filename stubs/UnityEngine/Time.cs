// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    public static class Time
    {
        // Seconds since the world began: frames run * Engine.FrameTime.
        public static float time { get { return (float)Engine.s_Time; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
    }
}
