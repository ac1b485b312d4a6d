using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    // The program's world: registers the two scenes and starts the game; Commands.Run drives it.
    // The tests use the same entry.
    public static class World
    {
        public const string FrontScene = "Front";
        public const string MainScene = "New_UI";

        // The popups the last "New_UI" build made (printed when active).
        public static readonly List<GameObject> Windows = new List<GameObject>();

        // Counts the "New_UI" builds, so a command can wait for a scene load it caused.
        public static int MainBuilds { get; internal set; }

        // A fresh world: empty engine, the given save folder, seeded Random, the game started
        // from "Front" until "New_UI" runs. Returns the first screen.
        public static string Start(string persistentDataPath, int seed)
        {
            Engine.Reset();
            ResetGameStatics();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            UnityEngine.Random.InitState(seed);
            Engine.RegisterScene(FrontScene, FrontSceneBuilder.Build);
            Engine.RegisterScene(MainScene, MainSceneBuilder.Build);
            MainBuilds = 0;
            ScreenPrinter.Drain();

            SceneManager.LoadScene(FrontScene);
            WaitForMainScene(0, 30f);
            return ScreenPrinter.Print();
        }

        // Runs frames until "New_UI" has been built more than `builds` times and ran 1 s,
        // or until maxSeconds passed.
        public static void WaitForMainScene(int builds, float maxSeconds)
        {
            int frames = (int)Math.Ceiling(maxSeconds / Engine.FrameTime);
            for (int i = 0; i < frames; i++)
            {
                if (MainBuilds > builds && Engine.ActiveScene == MainScene)
                {
                    Engine.RunSeconds(1f);
                    return;
                }
                Engine.RunFrames(1);
            }
        }

        // The game's statics outlive Engine.Reset (as they outlive a scene load); a fresh world
        // puts them back to a first launch.
        static void ResetGameStatics()
        {
            MainSceneScript.mode = GameMode.StageSelect;
            MainSceneScript.stageNum = 0;
            MainSceneScript.isDirectGame = false;
            MainSceneScript.isGameStarted = false;
            MainSceneScript.playCount = 0;
            PlayerData.instance = null;
            UITutorial.currentTutorial = null;
            Data_Manager.isSceneLoading = false;
            InApp_Manager.OnComplete = null;
            foreach (string name in new[] { "isInitialized", "storeController", "extensionProvider", "_instance" })
            {
                FieldInfo f = typeof(InApp_Manager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
                if (f != null)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
        }
    }
}
