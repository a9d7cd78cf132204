/*
 * Loads a JSON string table from Resources into a static map from keys to per-language strings,
 * read through Value in LocaManager's current language. Init treats each row as a key followed by
 * one string per language, then builds List as the map's entries sorted by key.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Localization {

    public sealed class Localization {

        public static TextAsset LocalizationFile;
        private readonly string[] _text;
        public static List<KeyValuePair<string, Localization>> List;

        public static bool Initialized = false;
        public static Dictionary<string, Localization> Map = new Dictionary<string, Localization>();

        /// <summary>
        /// Languages missing from text become "??" + first string + "??"; a key with only "Play"
        /// shows "??Play??" in the others. An empty text array throws at text[0], and escaped \"
        /// sequences become plain quotes.
        /// </summary>
        public Localization(string key, string[] text) {
            int languagesCount = Enum.GetValues(typeof(ELanguage)).Length;
            _text = new string[languagesCount];
            for (int i = 0; i < languagesCount; i++)  {
                if (i < text.Length) _text[i] = text[i].Replace("\\\"", "\"");
                else _text[i] = "??" + text[0] + "??";
            }
            // Map.Add throws ArgumentException on a duplicate key, so each key may appear only
            // once in the file.
            Map.Add(key, this);
        }

        public string Value {
            // Indexes by the enum's int value, so ELanguage values must run from 0 to count-1 to
            // fit the array.
            get { return _text[(int) LocaManager.Instance.Language]; }
        }

        public static void Init() {
            // A missing file logs an error and leaves Initialized false, so the next call tries
            // again.
            if (!Initialized) {
                TextAsset file = Resources.Load("Localization") as TextAsset;
                if (file == null) {
                    Debug.LogError("No Localization database file at Resources/Localization.json");
                    return;
                }
                JSONObject database = new JSONObject(file.text, -2, false, false);
                foreach (JSONObject row in database.list) {
                    List<string> words = new List<string>(Enum.GetNames(typeof(ELanguage)).Length);
                    foreach (JSONObject word in row.list)
                        words.Add(word.str);
                    // The first cell is the key and the rest are languages in enum order; a row
                    // with no cells throws.
                    new Localization(words[0], words.GetRange(1, words.Count - 1).ToArray());
                }

                // List is a snapshot of Map; entries added later are not in it.
                List = Map.ToList();
                List.Sort((KeyValuePair<string, Localization> a, KeyValuePair<string, Localization> b) => a.Key.CompareTo(b.Key));
                Initialized = true;
            }
        }
    }
}
