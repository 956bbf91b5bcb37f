// Stand-in for UnityEngine (Unity engine): PlayerPrefs kept in <dataFolder>/PlayerPrefs.txt, written for this game's scripts.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static readonly object gate = new object();

        static string FilePath { get { return Path.Combine(Player.dataFolder, "PlayerPrefs.txt"); } }

        // File format: one entry a line, "<i|f|s>\t<key>\t<value>".
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string k = Unescape(p[1]), v = Unescape(p[2]);
                        if (p[0] == "i") prefs[k] = int.Parse(v, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") prefs[k] = float.Parse(v, CultureInfo.InvariantCulture);
                        else prefs[k] = v;
                    }
                return prefs;
            }
        }

        // Backslash, control and non-ASCII chars are written as \uXXXX, so any string survives.
        static string Escape(string s)
        {
            var b = new StringBuilder();
            foreach (char c in s)
                if (c == '\\' || c < ' ' || c > '~') b.Append("\\u").Append(((int)c).ToString("x4"));
                else b.Append(c);
            return b.ToString();
        }
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 5 < s.Length && s[i + 1] == 'u') { b.Append((char)int.Parse(s.Substring(i + 2, 4), NumberStyles.HexNumber)); i += 5; }
                else b.Append(s[i]);
            return b.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) return Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }
        /// <summary>
        /// Set only changes the cached dictionary and the file changes only in Save, so Unload (run
        /// when dataFolder is set and by Player.Reset) drops unsaved values; Unity also writes
        /// PlayerPrefs to disk by itself when the application quits.
        /// </summary>
        static void Set(string key, object value) { lock (gate) Prefs[key] = value; }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) Prefs.Remove(key); }
        public static void DeleteAll() { lock (gate) Prefs.Clear(); }

        public static void Save()
        {
            lock (gate)
            {
                var b = new StringBuilder();
                foreach (var p in Prefs)
                {
                    string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                    string value = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, "{0}", p.Value);
                    b.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
                }
                File.WriteAllText(FilePath, b.ToString());
            }
        }

        internal static void Unload() { lock (gate) prefs = null; }
    }
}
