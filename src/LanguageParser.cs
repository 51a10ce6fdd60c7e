using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Translates a text into the device's language. The key is the English text; the table is the
/// "translations" resource: tab-separated, a header row of language names with English first, then a row
/// for each key. A text with no translation comes back as it is.
/// </summary>
public static class LanguageParser
{
    private static Dictionary<string, string> table;
    private static SystemLanguage tableLanguage;

    public static string GetTraduction(string key)
    {
        if (table == null || tableLanguage != Application.systemLanguage)
            Load(Application.systemLanguage);

        string translation;
        return table.TryGetValue(key, out translation) ? translation : key;
    }

    private static void Load(SystemLanguage language)
    {
        tableLanguage = language;
        table = new Dictionary<string, string>();

        string[] rows = ((TextAsset) Resources.Load("translations")).text.Replace("\r", "").Split('\n');
        int column = System.Array.IndexOf(rows[0].Split('\t'), language.ToString());
        if (column < 1)
            return;

        for (int i = 1; i < rows.Length; ++i)
        {
            string[] cells = rows[i].Split('\t');
            if (cells.Length > column && cells[column].Length > 0)
                table[cells[0]] = cells[column];
        }
    }
}
