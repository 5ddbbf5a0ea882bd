// Stand-in for the SmartLocalization library (a small replacement written from the game's calls):
// the strings of one language at a time, read from data/lang/<code>.txt (key=value lines), English first.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
    }

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> textes = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>Loads the language of that code; a code with no file keeps the language loaded.</summary>
        public void ChangeLanguage(string languageCode)
        {
            string fichier = Path.Combine(AppContext.BaseDirectory, "data", "lang", (languageCode ?? "") + ".txt");
            if (string.IsNullOrEmpty(languageCode) || !File.Exists(fichier))
            {
                return;
            }
            textes.Clear();
            foreach (string ligne in File.ReadAllLines(fichier))
            {
                int egal = ligne.IndexOf('=');
                if (egal > 0)
                {
                    textes[ligne.Substring(0, egal).Trim()] = ligne.Substring(egal + 1);
                }
            }
            CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
        }

        public string GetTextValue(string key)
        {
            return textes.TryGetValue(key, out string texte) ? texte : key;
        }
    }
}
