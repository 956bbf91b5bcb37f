// Stand-in for SmartLocalization (Smart Localization for Unity): LanguageManager reading the game's language files, written for this game's scripts.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;

        public SmartCultureInfo(string languageCode, string englishName)
        {
            this.languageCode = languageCode;
            this.englishName = englishName;
        }
    }

    // Created on first use on a hidden object kept across scenes, with the default language "en".
    // A language is the text asset "Localization/Language.<code>": one key=value a line, "\n" in a
    // value for a line break, blank lines and lines starting with # skipped.
    public class LanguageManager : MonoBehaviour
    {
        const string defaultLanguage = "en";

        static LanguageManager instance;

        Dictionary<string, string> texts = new Dictionary<string, string>();
        readonly HashSet<string> reported = new HashSet<string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static bool HasInstance { get { return instance != null; } }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    instance.load(defaultLanguage);
                }
                return instance;
            }
        }

        // A missing key answers null, as the library does.
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && texts.TryGetValue(key, out value)) return value;
            if (reported.Add(key ?? ""))
                Debug.LogError("Could not get key: " + key + " for current language " + (CurrentlyLoadedCulture == null ? "none" : CurrentlyLoadedCulture.englishName));
            return null;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (load(languageCode) && OnChangeLanguage != null) OnChangeLanguage(this);
        }

        bool load(string code)
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/Language." + code);
            if (asset == null)
            {
                Debug.LogError("Could not load language: " + code);
                return false;
            }
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#") || eq < 0) continue;
                loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            texts = loaded;
            reported.Clear();
            string name = code;
            try { name = CultureInfo.GetCultureInfo(code).EnglishName; } catch (CultureNotFoundException) { }
            CurrentlyLoadedCulture = new SmartCultureInfo(code, name);
            return true;
        }
    }
}
