/*
 * Creates GameObjects for the scene builders. Obj makes a named object, optionally parents and
 * deactivates it, and Add and UI both build on it. Add attaches a component and returns it. UI
 * adds a RectTransform.
 */
using UnityEngine;

namespace Host
{
    // Small helpers for the scene builders: objects, components, children.
    static class Kit
    {
        public static GameObject Obj(string name, Transform parent, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                // With worldPositionStays false, the object keeps its local position, rotation and
                // scale under the new parent.
                go.transform.SetParent(parent, false);
            }
            if (!active)
            {
                // A new GameObject starts active, so only the inactive case needs a call.
                go.SetActive(false);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        // A UI object: its transform is a RectTransform.
        public static GameObject UI(string name, Transform parent, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            go.AddComponent<RectTransform>();
            return go;
        }
    }
}
