// A plain stand-in for the game engine's API: the application, the log, saved preferences and JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The running program's version.</summary>
        public static string version
        {
            // Unity returns the version from the player settings; this stub gives the entry
            // assembly's version in three parts.
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(3); }
        }

        /// <summary>No browser or store here: prints the address that would be opened.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Keeps its keys in the JSON file EngineHost.PrefsFile, written on every change, so that a later
    /// run of the program finds them.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store _store;
        private static string _storePath;

        private static Store Keys
        {
            get
            {
                // Unlike Unity, reloads from disk whenever EngineHost.PrefsFile names another
                // file.
                if (_storePath != EngineHost.PrefsFile)
                {
                    _storePath = EngineHost.PrefsFile;
                    _store = File.Exists(_storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_storePath)) : new Store();
                }
                return _store;
            }
        }

        public static bool HasKey(string key)
        {
            return Keys.Ints.ContainsKey(key) || Keys.Floats.ContainsKey(key) || Keys.Strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            _store = new Store();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsFile)));
            File.WriteAllText(EngineHost.PrefsFile, JsonSerializer.Serialize(Keys));
        }

        /// <summary>A key holds one value, of the type it was last set with.</summary>
        private static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Keys.Ints.Remove(key);
            Keys.Floats.Remove(key);
            Keys.Strings.Remove(key);
            values[key] = value;
            // Unity keeps changes in memory until Save or quit.
            Save();
        }

        public static void SetInt(string key, int value) { Set(Keys.Ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Keys.Floats, key, value); }
        public static void SetString(string key, string value) { Set(Keys.Strings, key, value); }

        public static int GetInt(string key) { return Keys.Ints.TryGetValue(key, out int v) ? v : 0; }
        public static float GetFloat(string key) { return Keys.Floats.TryGetValue(key, out float v) ? v : 0f; }
        public static string GetString(string key) { return Keys.Strings.TryGetValue(key, out string v) ? v : string.Empty; }
    }

    /// <summary>Serializes public fields only, never properties.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Unity's JsonUtility also writes private fields marked SerializeField and cannot write
        /// dictionaries; this stub skips non-public fields and writes dictionaries.
        /// </summary>
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        for (int i = info.Properties.Count - 1; i >= 0; i--)
                        {
                            if (info.Properties[i].AttributeProvider is PropertyInfo) { info.Properties.RemoveAt(i); }
                        }
                    }
                }
            }
        };

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), _options);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, _options);
        }
    }
}
