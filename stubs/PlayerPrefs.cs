// Stand-in for Unity's PlayerPrefs. This is not the Unity engine: ints only, kept in memory and
// written to a plain text file (one `key=value` a line, keys sorted) by Save().
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path = "save.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get { if (values == null) Load(path); return values; }
        }

        // Host-only: use this save file from now on and read it (a missing file means no keys).
        public static void Load(string file)
        {
            path = file;
            values = new Dictionary<string, int>();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                if (int.TryParse(line.Substring(eq + 1).Trim(), out int v)) values[line.Substring(0, eq).Trim()] = v;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(path, Values.OrderBy(p => p.Key, System.StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
        }
    }
}
