// Stand-in for UnityEngine.PlayerPrefs (Unity is not here): int and float settings kept in the file
// PlayerPrefs.txt in Application.persistentDataPath, read on first use and written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object sync = new object();
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        public static bool HasKey(string key)
        {
            lock (sync) return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            object v;
            lock (sync) return Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
        }

        public static float GetFloat(string key)
        {
            object v;
            lock (sync) return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
        }

        public static void SetInt(string key, int value)
        {
            lock (sync) Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            lock (sync) Values[key] = value;
        }

        /// <summary>Writes a line per key: "i value key" or "f value key".</summary>
        public static void Save()
        {
            // Nothing reaches the file except through this call; Unity also saves PlayerPrefs by
            // itself when the application quits.
            lock (sync)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, object> kv in Values)
                {
                    string value = kv.Value is int
                        ? "i " + ((int)kv.Value).ToString(CultureInfo.InvariantCulture)
                        : "f " + ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
                    lines.Add(value + " " + kv.Key);
                }
                File.WriteAllLines(FilePath, lines);
            }
        }

        /// <summary>Forgets the values read (Engine.Reset); the next use reads the file again.</summary>
        internal static void Drop()
        {
            lock (sync) values = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split(new[] { ' ' }, 3);
                        if (parts.Length < 3)
                            continue;
                        if (parts[0] == "i")
                            values[parts[2]] = int.Parse(parts[1], CultureInfo.InvariantCulture);
                        else
                            values[parts[2]] = float.Parse(parts[1], CultureInfo.InvariantCulture);
                    }
                }
                return values;
            }
        }
    }
}
