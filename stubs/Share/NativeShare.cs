// Stand-in for the iOS share plugin (NativeShare): takes the calls, shares nothing.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text)
    {
    }
}
