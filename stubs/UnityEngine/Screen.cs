// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine
{
    // 720 x 1280 unless SetResolution changes it; Engine.Reset restores it.
    public static class Screen
    {
        static Screen()
        {
            Engine.OnReset += () => { width = 720; height = 1280; };
        }

        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static float dpi { get { return 320f; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
