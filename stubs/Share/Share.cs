// Stand-in for the Android share plugin (Share): records the calls, shares nothing.
using System.Collections.Generic;
using UnityEngine;

public class Share : MonoBehaviour
{
    // For tests: one line per call.
    public readonly List<string> m_Calls = new List<string>();

    public void CallShare(string handline, string subject, string text)
    {
        m_Calls.Add(handline + "|" + subject + "|" + text);
    }
}
