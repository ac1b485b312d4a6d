// Stand-in for the iOS share plugin (NativeShare): records the calls, shares nothing.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    // For tests: one line per call.
    public readonly List<string> m_Calls = new List<string>();

    public void ShareScreenshotWithText(string text)
    {
        m_Calls.Add(text);
    }
}
