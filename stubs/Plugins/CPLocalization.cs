// Replacement for the CPLocalization plug-in: string tables, one file a language in Data/ beside
// the program (Lang0.txt, Lang1.txt, ...; line = text index), and the texts that show them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace CPLocalization
{
    public static class Locale
    {
        public static string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        public static int Language { get; private set; }
        static string[] texts;

        /// <summary>Reads that language's table and updates every text.</summary>
        public static void ChangeLanguage(int index)
        {
            string file = Path.Combine(Folder, "Lang" + index + ".txt");
            if (!File.Exists(file)) { Debug.LogError("No string table for language " + index); return; }
            texts = File.ReadAllLines(file);
            Language = index;
            foreach (CPLocalizationText t in CPLocalizationText.all.ToArray()) t.UpdateText();
        }

        public static string GetText(int index)
        {
            if (texts == null) ChangeLanguage(Language);
            return texts != null && index >= 0 && index < texts.Length ? texts[index] : "";
        }
    }
}

/// <summary>Shows the text of textIndex in the current language on the Text beside it.</summary>
public class CPLocalizationText : MonoBehaviour
{
    internal static readonly List<CPLocalizationText> all = new List<CPLocalizationText>();
    public int textIndex;

    void Awake() { all.Add(this); UpdateText(); }
    void OnDestroy() { all.Remove(this); }

    public void UpdateText()
    {
        Text text = GetComponent<Text>();
        if (text != null) text.text = CPLocalization.Locale.GetText(textIndex);
    }

    void ChangeTextIndex(int index)
    {
        textIndex = index;
        UpdateText();
    }
}
