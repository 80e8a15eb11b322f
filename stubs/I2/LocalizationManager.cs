// Stand-in for I2 Localization (I2.Loc.LocalizationManager): translates terms from the plain terms file
// I2Terms.csv beside the game's assemblies (header "Key,English,<language>..."; one row a term). An empty cell
// falls back to the English text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        const string TermsFileName = "I2Terms.csv";

        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string currentLanguage;

        /// <summary>
        /// The language the terms are shown in; starts as the file's first language (English). A language the
        /// terms file has no column for is ignored. A change re-localizes every active Localize, first calling its
        /// object's OnLocalize scripts back.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                LoadTerms();
                return currentLanguage;
            }
            set
            {
                LoadTerms();
                if (value == currentLanguage || !languages.Contains(value))
                    return;
                currentLanguage = value;
                Localize[] all = UnityEngine.Object.FindObjectsOfType<Localize>();
                for (int i = 0; i < all.Length; i++)
                {
                    all[i].SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
                    all[i].ApplyTerm();
                }
            }
        }

        /// <summary>
        /// The term's text in the current language (English where that cell is empty); null for a term the
        /// terms file doesn't hold.
        /// </summary>
        public static string GetTermTranslation(string term)
        {
            string translation;
            TryGetTranslation(term, out translation);
            return translation;
        }

        internal static bool TryGetTranslation(string term, out string translation)
        {
            LoadTerms();
            string[] row;
            if (term == null || !terms.TryGetValue(term, out row))
            {
                translation = null;
                return false;
            }
            int column = languages.IndexOf(currentLanguage);
            translation = string.IsNullOrEmpty(row[column]) ? row[0] : row[column];
            return true;
        }

        static void LoadTerms()
        {
            if (terms != null)
                return;
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, TermsFileName));
            List<string> header = SplitCsvLine(lines[0]);
            languages = header.GetRange(1, header.Count - 1);
            terms = new Dictionary<string, string[]>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                    continue;
                List<string> cells = SplitCsvLine(lines[i]);
                string[] row = new string[languages.Count];
                for (int j = 0; j < row.Length; j++)
                    row[j] = j + 1 < cells.Count ? cells[j + 1] : string.Empty;
                terms[cells[0]] = row;
            }
            currentLanguage = languages[0];
        }

        /// <summary>
        /// Splits one CSV line; a cell in double quotes may hold commas and doubled quotes.
        /// </summary>
        static List<string> SplitCsvLine(string line)
        {
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                        quoted = false;
                    else
                        cell.Append(c);
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                }
                else
                    cell.Append(c);
            }
            cells.Add(cell.ToString());
            return cells;
        }
    }
}
