// Stand-in for the maker's localization toolkit: working replacement written from the game's calls.
// The table is the plain key=text file localization.txt shipped next to the game.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace OHM.UnityToolkit.Localization
{
    public class LocalizedText : MonoBehaviour
    {
        private static Dictionary<string, string> table;

        /// <summary>
        /// Shows the table's text for the key, or the key itself when the table lacks it.
        /// </summary>
        public void ChangeKey(string key)
        {
            string text = key == null ? "" : Table().TryGetValue(key, out var found) ? found : key;
            UIUtils.SetText(this, text);
        }

        private static Dictionary<string, string> Table()
        {
            if (table != null)
                return table;
            table = new Dictionary<string, string>();
            string path = Path.Combine(AppContext.BaseDirectory, "localization.txt");
            if (!File.Exists(path))
                return table;
            foreach (var line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            return table;
        }
    }
}
