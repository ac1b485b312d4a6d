// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;

namespace UnityEngine
{
    // Logs go to stderr so the host's stdout stays the screen.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        }
    }
}
