using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;

public class DialogueManager : MonoBehaviour
{
    public enum Language { English, French };

    // Language codes as set through the dialogue plug-in, in the order of Language; also the table's language column.
    static readonly string[] languageCodes = { "en", "fr" };

    public static DialogueManager instance;

    public TMP_FontAsset[] fonts;        // one per Language

    // Dialogue.tsv beside the game: id <tab> language code <tab> text, one row per line, in order.
    static readonly string tablePath = Path.Combine(AppContext.BaseDirectory, "Dialogue.tsv");
    static Dictionary<string, List<string>> table;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public static Language GetCurrentLanguage()
    {
        int i = Array.IndexOf(languageCodes, PixelCrushers.DialogueSystem.DialogueManager.CurrentLanguage);
        return i < 0 ? Language.English : (Language)i;
    }

    public static TMP_FontAsset GetCurrentFont()
    {
        if (instance == null || instance.fonts == null || instance.fonts.Length == 0)
            return null;

        int i = (int)GetCurrentLanguage();
        return instance.fonts[i < instance.fonts.Length ? i : 0];
    }

    /// <summary>
    /// The lines of a text id in the current language, or null when the table has none.
    /// </summary>
    public static string[] GetLines(string id)
    {
        if (table == null)
            loadTable();

        List<string> lines;
        if (table.TryGetValue(languageCodes[(int)GetCurrentLanguage()] + "\t" + id, out lines))
            return lines.ToArray();

        return null;
    }

    static void loadTable()
    {
        table = new Dictionary<string, List<string>>();
        if (!File.Exists(tablePath))
        {
            Debug.LogError("Dialogue table not found: " + tablePath);
            return;
        }

        string[] rows = File.ReadAllLines(tablePath);
        for (int i = 1; i < rows.Length; i++)
        {
            string[] cols = rows[i].Split('\t');
            if (cols.Length < 3)
                continue;

            string key = cols[1] + "\t" + cols[0];
            if (!table.ContainsKey(key))
                table.Add(key, new List<string>());
            table[key].Add(cols[2]);
        }
        Debug.Log("Dialogue table: " + table.Count + " entries");
    }
}
