// Stand-in for the engine's PlayerPrefs: kept in a JSON file in Application.persistentDataPath,
// written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values = new Dictionary<string, object>();

        private static string FilePath
        {
            get { return Application.persistentDataPath == null ? null : Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        internal static void Load()
        {
            _values = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                : new Dictionary<string, object>();
        }

        public static void Save()
        {
            // With no persistentDataPath nothing is written, so values last only as long as the
            // process, unlike Unity, which keeps them on disk.
            if (FilePath != null)
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values));
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return _values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is double ? (float)(double)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, (double)value);
        }

        private static void Set(string key, object value)
        {
            _values[key] = value;
            Save();
        }
    }
}
