using System;
using System.IO;
using Host;
using UnityEngine;

// A fresh world for one test: a new save folder (so empty PlayerPrefs), seeded Random, the scenes
// built by the host's own code, and the host's commands to drive it.
public sealed class TestWorld : IDisposable
{
    // The save folder sits in a folder of its own, which also takes the files the game names
    // with a backslash beside it (the daily missions' MS.bin).
    readonly string m_Root = Path.Combine(Path.GetTempPath(), "worldtests_" + Guid.NewGuid().ToString("N"));
    public readonly string DataPath;

    // The screen printed once the game is up.
    public readonly string FirstScreen;

    public TestWorld(int seed = 1)
    {
        DataPath = Path.Combine(m_Root, "data");
        FirstScreen = World.Start(DataPath, seed);
    }

    // A host command line (swipe, tap, click, wait, show, simulate); returns the screen after it.
    public string Run(string command)
    {
        return Commands.Run(command);
    }

    // A player's swipe in a long game: a window that covers the board (a collection won) is
    // waited out first.
    public string Swipe(string direction)
    {
        string screen = Run("swipe " + direction);
        if (screen.StartsWith("the window"))
        {
            Run("wait 2");
            screen = Run("swipe " + direction);
        }
        return screen;
    }

    // The scene's component of that type (inactive objects too).
    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>(true);
    }

    public void Dispose()
    {
        Engine.Reset();
        try
        {
            Directory.Delete(m_Root, true);
        }
        catch (IOException)
        {
        }
    }
}
