// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // One JSON file in Application.persistentDataPath, written at each change. It is read when first
    // used and again whenever the path has changed; Engine.Reset drops the cache (the file stays).
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_Path;

        static PlayerPrefs()
        {
            Engine.OnReset += () => { s_Store = null; s_Path = null; };
        }

        static Store Current()
        {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            if (s_Store == null || s_Path != path)
            {
                s_Path = path;
                s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
            }
            return s_Store;
        }

        static void Write()
        {
            File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Store, new JsonSerializerOptions { WriteIndented = true }));
        }

        // A key holds one value of one type, as in Unity.
        static Store Clear(string key)
        {
            Store store = Current();
            store.Ints.Remove(key);
            store.Strings.Remove(key);
            return store;
        }

        public static void SetInt(string key, int value)
        {
            Clear(key).Ints[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            Clear(key).Strings[key] = value ?? "";
            Write();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current().Ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current().Strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Current().Ints.ContainsKey(key) || Current().Strings.ContainsKey(key);
        }

        public static void Save()
        {
            Current();
            Write();
        }
    }
}
