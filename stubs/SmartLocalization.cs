// Stands in for the SmartLocalization plug-in: a language manager reading Resources/Language.<code>.txt (key=text a line).
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
    }

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The one manager; English is loaded when it is first asked for.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load("en");
                }
                return instance;
            }
        }

        static TextAsset File(string code) => Resources.Load<TextAsset>("Language." + code);

        public bool IsLanguageSupported(string languageCode) => !string.IsNullOrEmpty(languageCode) && File(languageCode) != null;

        /// <summary>The system language if a file for it ships, else null.</summary>
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            string code = Application.systemLanguage == SystemLanguage.Polish ? "pl"
                : Application.systemLanguage == SystemLanguage.English ? "en" : null;
            return IsLanguageSupported(code) ? new SmartCultureInfo(code) : null;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode)) return;
            OnChangeLanguage?.Invoke(this);
        }

        /// <summary>The text for the key in the loaded language, or null for an unknown key.</summary>
        public string GetTextValue(string key) => key != null && texts.TryGetValue(key, out var text) ? text : null;

        // Reads `key=text` lines; a literal \n in a text is a line break.
        bool Load(string code)
        {
            var file = string.IsNullOrEmpty(code) ? null : File(code);
            if (file == null) return false;
            texts.Clear();
            foreach (var raw in file.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            return true;
        }
    }
}
