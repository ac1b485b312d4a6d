/*
 * Starts the front scene. On wake it initializes the UI loader. After one frame it records the
 * screen height and DPI, then sets a full-screen resolution that keeps the aspect ratio. It
 * finally opens the loader and loads "New_UI" when the loader reports 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FrontScene : MonoBehaviour
{
	void Awake()
	{
        UILoader.instance.Init();
    }
	
	IEnumerator Start()
	{
        yield return null;
        MainSceneScript.originScreenHeight = Screen.height;
        MainSceneScript.dpi = MainSceneScript.GetDPI();
        float height = Screen.height;
        float aspect = (float)Screen.width / Screen.height;
        float newHeight = 1280f;

        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the height is capped at 1280, so a 1080x2340 screen becomes about
            // 590x1280.
            height = Screen.height > newHeight ? newHeight : Screen.height;
        }

        Screen.SetResolution((int)(height * aspect), (int)height, true);
        LeanTween.delayedCall(1f, () => { Debug.Log("@ScreenSize " + Screen.width + " x " + Screen.height); });

        // Two frames pass after the resolution change before the loader opens.
        yield return null;
        yield return null;

        UILoader.Open(delegate (int result)
        {
            if (result == 0)
                SceneManager.LoadScene("New_UI");
        }, true);
    }

    // Update is called once per frame
    void Update () 
	{
		
	}
}
