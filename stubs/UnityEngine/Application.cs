// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string identifier { get { return "com.example.puzzle"; } }
        public static int targetFrameRate { get; set; }

        // The host and the tests set it (a fresh folder per world); the folder is made on read.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        // Nothing is opened.
        public static void OpenURL(string url)
        {
        }

        public static void CancelQuit()
        {
        }
    }
}
