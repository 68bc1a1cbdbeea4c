// Plain stand-in for the Unity engine (PlayerPrefs) so the game's scripts can run without it.
// The keys live in a file in Application.persistentDataPath, written on each set.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // One "key<TAB>value" a line; keys and values have no tabs or line breaks in this game.
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        // Read again from the file at the next use (the engine's reset).
        internal static void Reload() { values = null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetInt(string key, int value) => Set(key, value.ToString(inv));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", inv));

        // 0 when the key is missing.
        public static int GetInt(string key) =>
            Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, inv, out int v) ? v : 0;

        public static float GetFloat(string key) =>
            Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, inv, out float v) ? v : 0f;
    }
}
