// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "save");

        static Application()
        {
            Engine.OnReset += () => { OpenedURLs.Clear(); targetFrameRate = -1; };
        }

        // URLs the game asked to open (nothing is opened).
        public static readonly List<string> OpenedURLs = new List<string>();

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string identifier { get { return "com.example.puzzle"; } }
        public static int targetFrameRate { get; set; } = -1;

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

        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        public static void CancelQuit()
        {
        }
    }
}
