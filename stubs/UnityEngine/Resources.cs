// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Assets come from Application.dataPath/Resources/<path>.json or .txt: a TextAsset, or a
    // ScriptableObject filled from the JSON. Other art (Sprite, AudioClip...) is a blank placeholder
    // named after the file; a prefab (GameObject or component) that does not exist is null.
    // The same path and type give the same object until Engine.Reset.
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

        static Resources()
        {
            Engine.OnReset += () => s_Loaded.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            if (s_Loaded.TryGetValue((path, systemTypeInstance), out Object loaded) && loaded != null)
            {
                return loaded;
            }
            Object asset = Find(path, systemTypeInstance);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                s_Loaded[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string text = File.Exists(file + ".json") ? File.ReadAllText(file + ".json") : File.Exists(file + ".txt") ? File.ReadAllText(file + ".txt") : null;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return text == null ? null : new TextAsset(text);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (text == null)
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(text, so);
                return so;
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }
            return (Object)Activator.CreateInstance(type, true);
        }
    }
}
