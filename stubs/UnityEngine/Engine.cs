// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // The player loop, lifecycle messages, coroutines, timers, destruction and scene loading.
    public static class Engine
    {
        /// <summary>
        /// Game time moves exactly this much each frame, so at frame n it is n/60 s; Unity's frame
        /// time instead follows real elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        const int WaitFrame = 0, WaitSeconds = 1, WaitEndOfFrame = 2, WaitCustom = 3, WaitChild = 4;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public long frame;
        }

        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly Assembly s_Stubs = typeof(Engine).Assembly;
        static string s_PendingScene;
        static string s_ActiveScene;
        internal static double s_Time;
        internal static long s_Frame;
        internal static long s_Serial;
        internal static int s_Hold;
        static bool s_InFrame;
        static bool s_EndOfFrame;
        static bool s_Building;
        static bool s_Loading;

        public static event Action OnFrame;
        public static event Action OnReset;

        public static string ActiveScene { get { return s_ActiveScene; } }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            foreach (Coroutine c in s_Coroutines)
            {
                c.m_Done = true;
            }
            s_Coroutines.Clear();
            s_Timers.Clear();
            s_PendingDestroy.Clear();
            s_PendingScene = null;
            s_ActiveScene = null;
            s_Time = 0;
            s_Frame = 0;
            s_Hold = 0;
            s_InFrame = false;
            s_EndOfFrame = false;
            s_Building = false;
            s_Loading = false;
            OnReset?.Invoke();
        }

        public static void RunFrames(int n)
        {
            if (s_InFrame)
            {
                throw new InvalidOperationException("Engine.RunFrames called inside a frame");
            }
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Ceiling(seconds / (double)FrameTime - 1e-4));
        }

        static void Frame()
        {
            s_InFrame = true;
            s_EndOfFrame = false;
            try
            {
                s_Frame++;
                s_Time = s_Frame * (double)FrameTime;

                foreach (Behaviour b in AllBehaviours())
                {
                    if (!b.m_Started && b.m_Live && !b.m_Destroyed)
                    {
                        b.m_Started = true;
                        if (Call(b, "Start") is IEnumerator routine && b is MonoBehaviour mb)
                        {
                            StartCoroutine(mb, routine, null);
                        }
                    }
                }
                foreach (Behaviour b in AllBehaviours())
                {
                    if (b.m_Started && b.m_Live && !b.m_Destroyed)
                    {
                        Call(b, "Update");
                    }
                }
                StepCoroutines(false);
                RunTimers();
                if (OnFrame != null)
                {
                    foreach (Delegate d in OnFrame.GetInvocationList())
                    {
                        try
                        {
                            ((Action)d)();
                        }
                        catch (Exception e)
                        {
                            LogException(e);
                        }
                    }
                }
                foreach (Behaviour b in AllBehaviours())
                {
                    if (b.m_Started && b.m_Live && !b.m_Destroyed)
                    {
                        Call(b, "LateUpdate");
                    }
                }
                s_EndOfFrame = true;
                StepCoroutines(true);
                FlushDestroy();
                if (s_PendingScene != null)
                {
                    string scene = s_PendingScene;
                    s_PendingScene = null;
                    Load(scene);
                    FlushDestroy();
                }
            }
            finally
            {
                s_InFrame = false;
                s_EndOfFrame = false;
            }
        }

        static List<Behaviour> AllBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is Behaviour b)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        static object Call(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, 0);
            return m == null ? null : Invoke(c, m, null);
        }

        // SendMessage: every component method of that name (one argument when a value is given, else none).
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is Transform || c.m_Destroyed)
                    {
                        continue;
                    }
                    MethodInfo m = hasValue ? FindOneArg(c.GetType(), name, value) : null;
                    if (m != null)
                    {
                        Invoke(c, m, new object[] { value });
                        received = true;
                        continue;
                    }
                    m = FindMethod(c.GetType(), name, 0);
                    if (m != null)
                    {
                        Invoke(c, m, null);
                        received = true;
                    }
                }
            }
            if (!received)
            {
                LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
            }
        }

        static MethodInfo FindOneArg(Type type, string name, object value)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (m.Name == name && p.Length == 1 && !m.IsGenericMethodDefinition
                        && (value == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static void LogError(string message)
        {
            Console.Error.WriteLine(message);
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.ToString());
        }

        // ---- lifecycle ----

        // Awake / OnEnable / OnDisable for every behaviour of go and its children, as their state now asks.
        internal static void Refresh(GameObject go)
        {
            if (s_Building || s_Hold > 0)
            {
                return;
            }
            var list = new List<GameObject>();
            Collect(go, list);
            foreach (GameObject g in list)
            {
                RefreshOne(g);
            }
        }

        static void RefreshOne(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b)
                {
                    RefreshBehaviour(b);
                }
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (s_Building || s_Hold > 0 || b.m_Destroyed || b.m_Destroying || b.m_GameObject == null)
            {
                return;
            }
            GameObject go = b.m_GameObject;
            if (!b.m_Awoken && go.activeInHierarchy)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
            }
            bool live = b.m_Awoken && b.m_Enabled && go.activeInHierarchy && !b.m_Destroyed && !b.m_Destroying;
            if (live && !b.m_Live)
            {
                b.m_Live = true;
                Call(b, "OnEnable");
            }
            else if (!live && b.m_Live)
            {
                b.m_Live = false;
                Call(b, "OnDisable");
            }
            if (!go.activeInHierarchy && b is MonoBehaviour mb && mb.m_Running > 0)
            {
                StopCoroutines(mb, null);
            }
        }

        internal static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                Collect(child.m_GameObject, list);
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            // Outside a frame, such as between RunFrames calls or while a scene is built before
            // any frame, the object is destroyed at once. Unity always waits until after the
            // current Update loop. Inside a frame it is queued, and FlushDestroy runs it after
            // LateUpdate and the end-of-frame coroutines.
            if (s_InFrame)
            {
                if (!s_PendingDestroy.Contains(obj))
                {
                    s_PendingDestroy.Add(obj);
                }
            }
            else
            {
                DestroyNow(obj);
            }
        }

        static void FlushDestroy()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Destroying)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                c.m_Destroying = true;
                EndComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var list = new List<GameObject>();
            Collect(go, list);
            foreach (GameObject g in list)
            {
                g.m_Destroying = true;
            }
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c is Behaviour b && b.m_Live)
                    {
                        b.m_Live = false;
                        Call(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    c.m_Destroying = true;
                    EndComponent(c);
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
                s_Objects.Remove(g);
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
            }
        }

        static void EndComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_Live)
                {
                    b.m_Live = false;
                    Call(b, "OnDisable");
                }
                if (b.m_Awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                s_Timers.RemoveAll(t => t.owner == mb);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            s_Coroutines.Add(c);
            owner.m_Running++;
            Step(c);
            return c;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, object value, bool hasValue)
        {
            MethodInfo m = hasValue ? FindOneArg(owner.GetType(), name, value) : null;
            object[] args = null;
            if (m != null)
            {
                args = new object[] { value };
            }
            else
            {
                m = FindMethod(owner.GetType(), name, 0);
            }
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                LogError("Coroutine '" + name + "' couldn't be started! (" + owner.GetType().Name + ")");
                return null;
            }
            var routine = (IEnumerator)Invoke(owner, m, args);
            return routine == null ? null : StartCoroutine(owner, routine, name);
        }

        // Stops the owner's coroutines: all, or those with that name.
        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner == owner && !c.m_Done && (name == null || c.m_Name == name))
                {
                    End(c);
                    // a coroutine waiting on a stopped one goes on next frame
                    if (c.m_Waiters != null)
                    {
                        foreach (Coroutine w in c.m_Waiters)
                        {
                            if (!w.m_Done && w.m_Wait == WaitChild)
                            {
                                w.m_Wait = WaitFrame;
                                w.m_Frame = s_Frame + 1;
                            }
                        }
                    }
                }
            }
        }

        static void End(Coroutine c)
        {
            c.m_Done = true;
            if (s_Coroutines.Remove(c))
            {
                c.m_Owner.m_Running--;
            }
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done)
            {
                return;
            }
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (c.m_Done)
            {
                return;
            }
            if (!more)
            {
                End(c);
                if (c.m_Waiters != null)
                {
                    foreach (Coroutine w in c.m_Waiters)
                    {
                        if (!w.m_Done && w.m_Wait == WaitChild)
                        {
                            Step(w);
                        }
                    }
                }
                return;
            }
            object y = c.m_Routine.Current;
            c.m_Wait = WaitFrame;
            c.m_Frame = s_Frame + 1;
            if (y is WaitForSeconds ws)
            {
                c.m_Wait = WaitSeconds;
                c.m_Until = s_Time + ws.m_Seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.m_Wait = WaitEndOfFrame;
                c.m_Frame = s_InFrame && !s_EndOfFrame ? s_Frame : s_Frame + 1;
            }
            else if (y is CustomYieldInstruction ci)
            {
                c.m_Wait = WaitCustom;
                c.m_Custom = ci;
            }
            else if (y is Coroutine || y is IEnumerator)
            {
                Coroutine child = y as Coroutine ?? StartCoroutine(c.m_Owner, (IEnumerator)y, null);
                if (child != null && !child.m_Done)
                {
                    c.m_Wait = WaitChild;
                    if (child.m_Waiters == null)
                    {
                        child.m_Waiters = new List<Coroutine>();
                    }
                    child.m_Waiters.Add(c);
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Frame > s_Frame || (c.m_Wait == WaitEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (c.m_Wait == WaitSeconds && s_Time < c.m_Until - 1e-6)
                {
                    continue;
                }
                if (c.m_Wait == WaitCustom)
                {
                    bool keep;
                    try
                    {
                        keep = c.m_Custom.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        End(c);
                        continue;
                    }
                    if (keep)
                    {
                        continue;
                    }
                }
                if (c.m_Wait != WaitChild)
                {
                    Step(c);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            if (FindMethod(owner.GetType(), method, 0) == null)
            {
                LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Timers.Add(new Timer { owner = owner, method = method, due = s_Time + delay, frame = s_Frame + 1 });
        }

        static void RunTimers()
        {
            foreach (Timer t in s_Timers.ToArray())
            {
                if (t.frame > s_Frame || s_Time < t.due - 1e-6 || !s_Timers.Remove(t))
                {
                    continue;
                }
                Call(t.owner, t.method);
            }
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            // An unregistered scene throws ArgumentException here, whereas Unity only logs an
            // error for a scene it cannot load.
            if (!s_Scenes.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered (Engine.RegisterScene).");
            }
            // Called outside a frame and outside any build or load, the scene is replaced at once.
            // Unity's LoadScene always waits for the next frame. From inside a frame it loads
            // after that frame's FlushDestroy.
            if (s_InFrame || s_Building || s_Loading)
            {
                // loaded at the end of the (next) frame
                s_PendingScene = name;
            }
            else
            {
                Load(name);
            }
        }

        static void Load(string name)
        {
            s_Loading = true;
            try
            {
                LoadNow(name);
            }
            finally
            {
                s_Loading = false;
            }
        }

        static void LoadNow(string name)
        {
            FlushDestroy();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy)
                {
                    DestroyNow(go);
                }
            }
            s_ActiveScene = name;
            long start = s_Serial;
            s_Building = true;
            try
            {
                s_Scenes[name]();
                FillPlaceholders(start);
            }
            finally
            {
                s_Building = false;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed)
                {
                    RefreshOne(go);
                }
            }
        }

        // ---- placeholder fill (a newly built scene only) ----

        static void FillPlaceholders(long fromSerial)
        {
            // Unity leaves an unassigned object reference null. This stub fills null serialized
            // fields, and null array elements, whose type is an engine class with a placeholder.
            // It does so only for non-engine components on objects created during this build.
            // Abstract field types stay null.
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Serial <= fromSerial)
                {
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.GetType().Assembly != s_Stubs)
                    {
                        Fill(c, c.GetType(), go, 0);
                    }
                }
            }
        }

        static void Fill(object target, Type type, GameObject owner, int depth)
        {
            for (Type t = type; t != null && t.Assembly != s_Stubs; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!IsSerialized(f))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    object v = f.GetValue(target);
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (v == null && ft.Assembly == s_Stubs)
                        {
                            f.SetValue(target, Placeholder(ft, f.Name, owner));
                        }
                    }
                    else if (ft.IsArray)
                    {
                        Type et = ft.GetElementType();
                        if (v == null)
                        {
                            f.SetValue(target, Array.CreateInstance(et, 0));
                            continue;
                        }
                        var a = (Array)v;
                        for (int i = 0; i < a.Length; i++)
                        {
                            object e = a.GetValue(i);
                            if (typeof(Object).IsAssignableFrom(et))
                            {
                                if (e == null && et.Assembly == s_Stubs)
                                {
                                    a.SetValue(Placeholder(et, f.Name + i, owner), i);
                                }
                            }
                            else if (IsPlainSerializable(et) && depth < 7)
                            {
                                if (e == null)
                                {
                                    e = Activator.CreateInstance(et, true);
                                    a.SetValue(e, i);
                                }
                                Fill(e, et, owner, depth + 1);
                            }
                        }
                    }
                    else if (ft == typeof(string))
                    {
                        if (v == null)
                        {
                            f.SetValue(target, "");
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        if (v == null)
                        {
                            f.SetValue(target, Activator.CreateInstance(ft));
                        }
                    }
                    else if (IsPlainSerializable(ft) && depth < 7)
                    {
                        if (v == null)
                        {
                            v = Activator.CreateInstance(ft, true);
                            f.SetValue(target, v);
                        }
                        Fill(v, ft, owner, depth + 1);
                    }
                }
            }
        }

        /// <summary>
        /// A GameObject or component field gets a new child of the owner, named after the field. An
        /// array element adds its index, so element 2 of m_Targets becomes m_Targets2. The child
        /// carries the requested component, unless a Transform or plain Component is asked for.
        /// Other engine types are constructed directly and named the same way.
        /// </summary>
        static Object Placeholder(Type type, string name, GameObject owner)
        {
            if (type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var child = new GameObject(name);
                child.m_Transform.SetParent(owner.m_Transform, false);
                if (type == typeof(GameObject))
                {
                    return child;
                }
                if (type == typeof(Transform) || type == typeof(Component))
                {
                    return child.m_Transform;
                }
                return child.AddComponent(type);
            }
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        // A field Unity serializes: public or [SerializeField]; not [NonSerialized], static, const or readonly.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // A [Serializable] class that is not an engine object (Unity makes one for each null field).
        internal static bool IsPlainSerializable(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }
    }
}
