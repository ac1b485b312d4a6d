// Stand-in for the Loom main-thread dispatcher: work on a worker thread, queued actions run on the frames.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class Loom : MonoBehaviour
{
    static readonly object s_Lock = new object();
    static readonly List<KeyValuePair<float, Action>> s_Queue = new List<KeyValuePair<float, Action>>();
    static readonly List<Task> s_Workers = new List<Task>();
    static float s_Clock;

    static Loom()
    {
        Engine.OnFrame += RunQueue;
        Engine.OnReset += () =>
        {
            lock (s_Lock)
            {
                s_Queue.Clear();
                s_Clock = 0f;
            }
        };
    }

    public static Task RunAsync(Action a)
    {
        Task task = Task.Run(a);
        lock (s_Lock)
        {
            s_Workers.RemoveAll(t => t.IsCompleted);
            s_Workers.Add(task);
        }
        return task;
    }

    // The action runs on the first frame at least `time` seconds later.
    public static void QueueOnMainThread(Action action, float time)
    {
        lock (s_Lock)
        {
            s_Queue.Add(new KeyValuePair<float, Action>(s_Clock + time, action));
        }
    }

    // For the host and tests: waits until every RunAsync work has ended.
    public static void WaitForWorkers()
    {
        Task[] workers;
        lock (s_Lock)
        {
            workers = s_Workers.ToArray();
            s_Workers.Clear();
        }
        Task.WaitAll(workers);
    }

    static void RunQueue()
    {
        List<Action> due = new List<Action>();
        lock (s_Lock)
        {
            s_Clock += Engine.FrameTime;
            for (int i = 0; i < s_Queue.Count; i++)
            {
                if (s_Queue[i].Key <= s_Clock + 0.0001f)
                {
                    due.Add(s_Queue[i].Value);
                    s_Queue.RemoveAt(i--);
                }
            }
        }
        foreach (Action action in due)
        {
            action();
        }
    }
}
