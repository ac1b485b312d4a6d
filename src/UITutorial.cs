using UnityEngine;

// A tutorial on screen; the items wait while one is shown.
public class UITutorial : MonoBehaviour
{
    public static UITutorial currentTutorial;

    void OnEnable()
    {
        currentTutorial = this;
    }

    void OnDisable()
    {
        currentTutorial = null;
    }
}
