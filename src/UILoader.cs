using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads the main scene "New_UI"; the game state is kept in MainSceneScript's statics.
public class UILoader : MonoBehaviour
{
    public static UILoader instance;

    void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Answers 0 at once: nothing to download first.
    public static void Open(Action<int> callback, bool flag)
    {
        callback(0);
    }

    public static void OpenReloadLevel(bool isAdView)
    {
        SceneManager.LoadScene("New_UI");
    }

    public static void OpenMainMenu(bool isAdView = false)
    {
        SceneManager.LoadScene("New_UI");
    }
}
