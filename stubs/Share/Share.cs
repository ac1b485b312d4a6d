// Stand-in for the Android share plugin (Share): takes the calls, shares nothing.
using UnityEngine;

public class Share : MonoBehaviour
{
    public void CallShare(string handline, string subject, string text)
    {
    }
}
