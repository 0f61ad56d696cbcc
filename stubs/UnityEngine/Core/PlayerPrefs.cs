// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): typed key/value store kept in a JSON file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values load lazily from the JSON file on first access, and a file that can't be read only
    /// logs a warning. Save does nothing if the prefs were never touched; otherwise it writes every
    /// entry to a temporary file and moves that over the old one. Each entry is a one-letter type
    /// tag plus an invariant-culture string. The Get methods check the tag, while HasKey and
    /// DeleteKey ignore it.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        // Each value is kept with its type, as Unity does: a Get of another type answers the default.
        static Dictionary<string, KeyValuePair<char, string>> s_Values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, KeyValuePair<char, string>>();
                    Load();
                }
                return s_Values;
            }
        }

        static void Load()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                Dictionary<string, string[]> data = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
                if (data == null)
                {
                    return;
                }
                foreach (KeyValuePair<string, string[]> kv in data)
                {
                    if (kv.Value != null && kv.Value.Length == 2 && kv.Value[0].Length == 1)
                    {
                        s_Values[kv.Key] = new KeyValuePair<char, string>(kv.Value[0][0], kv.Value[1]);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        public static void Save()
        {
            if (s_Values == null)
            {
                return;
            }
            Dictionary<string, string[]> data = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> kv in s_Values)
            {
                data[kv.Key] = new[] { kv.Value.Key.ToString(), kv.Value.Value };
            }
            string path = FilePath;
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, path, true);
        }

        static void Set(string key, char type, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            Values[key] = new KeyValuePair<char, string>(type, value);
        }

        static bool TryGet(string key, char type, out string value)
        {
            KeyValuePair<char, string> v;
            if (key != null && Values.TryGetValue(key, out v) && v.Key == type)
            {
                value = v.Value;
                return true;
            }
            value = null;
            return false;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            return TryGet(key, 'i', out s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string s;
            return TryGet(key, 'f', out s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return TryGet(key, 's', out s) ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (key != null)
            {
                Values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        // Forgets what is in memory (unsaved changes too); the next use reads the file again, like a new run.
        internal static void EngineReset()
        {
            s_Values = null;
        }
    }
}
