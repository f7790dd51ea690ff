// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loaded on first use; the whole file is written again on every change. A line is
    /// "i" or "s", a tab, the escaped key, a tab and the escaped value.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs;

        static string FilePath
        {
            // Stored as a plain text file, whereas Unity keeps PlayerPrefs in the registry on
            // Windows and in a plist on macOS.
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null)
                    return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        var value = Uri.UnescapeDataString(parts[2]);
                        prefs[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(value) : (object)value;
                    }
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            // Every change goes to disk at once, whereas Unity holds changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            Save();
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Prefs)
                lines.Add((pair.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value.ToString()));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is string s ? s : "";
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }
    }
}
