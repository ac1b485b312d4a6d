// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject s_Adding;

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal long m_Serial;

        public GameObject(string name)
        {
            m_Name = name;
            m_Serial = ++Engine.s_Serial;
            m_Transform = (Transform)Create(typeof(Transform));
            m_Components.Add(m_Transform);
            Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                Engine.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // At run time on an active object Awake/OnEnable run at once (deferred while a scene is built).
        public Component AddComponent(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component type");
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_Transform))
                {
                    return m_Transform;
                }
                ReplaceTransform((Transform)Create(type));
                return m_Transform;
            }
            Component c = Create(type);
            m_Components.Add(c);
            if (c is Behaviour b)
            {
                Engine.RefreshBehaviour(b);
            }
            return c;
        }

        Component Create(Type type)
        {
            GameObject previous = s_Adding;
            s_Adding = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                s_Adding = previous;
            }
            c.m_GameObject = this;
            return c;
        }

        // A RectTransform added to a plain object takes the Transform's place (as Unity).
        void ReplaceTransform(Transform t)
        {
            Transform old = m_Transform;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            t.m_Children.AddRange(old.m_Children);
            foreach (Transform child in t.m_Children)
            {
                child.m_Parent = t;
            }
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
            }
            m_Components[m_Components.IndexOf(old)] = t;
            m_Transform = t;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        // Depth first, this object first; inactive objects only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var objects = new List<GameObject>();
            Engine.Collect(this, objects);
            var list = new List<T>();
            foreach (GameObject go in objects)
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_Components)
                {
                    if (c is T t)
                    {
                        list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }

        // Calls every component method of that name (public or not); logs when nothing receives it.
        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true);
        }

        // The first active object of that name, in creation order.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.s_Objects)
            {
                // Names are compared whole here. Unity's Find also reads a name containing '/' as
                // a path down the hierarchy, which this stub does not.
                if (go.m_Name == name && !go.m_Destroyed && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
