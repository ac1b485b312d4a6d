// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Outside the player loop: at once; inside a frame: at the end of that frame.
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
