// Stand-in for I2 Localization (I2.Loc): terms and their texts per language come from Terms.csv
// (columns Term,English,Persian), shipped beside the program (AppContext.BaseDirectory/I2/Terms.csv).
// A term that is not in the file translates to the term itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string currentLanguage;
        static readonly object loadLock = new object();

        public static string CurrentLanguage
        {
            get
            {
                Load();
                return currentLanguage;
            }
            // Only stores the name, with no check that the language exists and no refresh of texts
            // already shown, unlike I2, which relocalizes its components when the language
            // changes.
            set
            {
                Load();
                currentLanguage = value;
                UnityEngine.Debug.Log("[I2] Language " + value);
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(languages);
        }

        public static string GetTranslation(string term)
        {
            Load();
            return Translate(term, languages.IndexOf(currentLanguage));
        }

        public static TermData GetTermData(string term)
        {
            Load();
            return new TermData(term);
        }

        /// <summary>Loads the asset named by the term's translation; art nobody registered comes back blank.</summary>
        public static T GetTranslatedObject<T>(string term) where T : UnityEngine.Object
        {
            // Only Resources is searched here, under the translated name, while I2 first looks
            // among the assets registered in its language sources.
            return Resources.Load<T>(GetTranslation(term));
        }

        /// <summary>The text in that language, else the English (first) text, else the term itself.</summary>
        internal static string Translate(string term, int languageIndex)
        {
            if (term == null)
            {
                return "";
            }
            string[] texts;
            if (!terms.TryGetValue(term, out texts))
            {
                return term;
            }
            if (languageIndex >= 0 && languageIndex < texts.Length && texts[languageIndex].Length > 0)
            {
                return texts[languageIndex];
            }
            if (texts.Length > 0 && texts[0].Length > 0)
            {
                return texts[0];
            }
            return term;
        }

        static void Load()
        {
            lock (loadLock)
            {
                if (terms == null)
                {
                    ReadTerms();
                }
            }
        }

        static void ReadTerms()
        {
            List<string> languages = new List<string>();
            Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
            LocalizationManager.languages = languages;
            string path = Path.Combine(AppContext.BaseDirectory, "I2", "Terms.csv");
            if (!File.Exists(path))
            {
                Debug.LogWarning("I2: " + path + " not found; terms show as their names.");
                languages.Add("English");
                currentLanguage = "English";
                LocalizationManager.terms = terms;
                return;
            }
            List<List<string>> rows = ReadCsv(File.ReadAllText(path, Encoding.UTF8));
            if (rows.Count > 0)
            {
                for (int i = 1; i < rows[0].Count; i++)
                {
                    languages.Add(rows[0][i]);
                }
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || row[0].Length == 0)
                {
                    continue;
                }
                string[] texts = new string[languages.Count];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = i + 1 < row.Count ? row[i + 1] : "";
                }
                terms[row[0]] = texts;
            }
            currentLanguage = languages.Count > 0 ? languages[0] : "English";
            LocalizationManager.terms = terms;
        }

        /// <summary>CSV rows: fields split by commas, a quoted field may hold commas, line breaks and "" for a quote.</summary>
        static List<List<string>> ReadCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            bool any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                    continue;
                }
                if (c == '"')
                {
                    quoted = true;
                    any = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    any = true;
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (any || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }
                    row = new List<string>();
                    field.Clear();
                    any = false;
                }
                else if (c != '\uFEFF')
                {
                    field.Append(c);
                    any = true;
                }
            }
            if (any || field.Length > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    /// <summary>One term's texts, by language index (the order of GetAllLanguages).</summary>
    public class TermData
    {
        readonly string term;

        internal TermData(string term)
        {
            this.term = term;
        }

        public string GetTranslation(int languageIndex)
        {
            return LocalizationManager.Translate(term, languageIndex);
        }
    }
}
