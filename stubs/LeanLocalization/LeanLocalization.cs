// Small working replacement for Lean Localization: the current language and the phrases of every language,
// read from src/LocalizationPhrases.tsv (built into the game as a resource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lean.Localization
{
    public static class LeanLocalization
    {
        private static readonly Dictionary<string, string[]> phrases = new Dictionary<string, string[]>();
        private static readonly string[] languages;

        static LeanLocalization()
        {
            using var reader = new StreamReader(typeof(LeanLocalization).Assembly.GetManifestResourceStream("LocalizationPhrases.tsv"));
            string[] lines = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            languages = lines[0].Split('\t');
            foreach (string line in lines.Skip(1)) phrases[line.Split('\t')[0]] = line.Split('\t');
        }

        public static string CurrentLanguage { get; set; } = "English";

        public static string GetTranslationText(string name) =>
            phrases.TryGetValue(name, out string[] row) ? row[Array.IndexOf(languages, CurrentLanguage)] : name;
    }
}
