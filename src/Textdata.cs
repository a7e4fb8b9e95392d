/*
 * Loads planet names, one per line, from a text asset at Awake into PlanetNames, which
 * Initialization draws from, and keeps the first instance as TextManager.
 */
using System;
using UnityEngine;

public class Textdata : MonoBehaviour
{
    public static Textdata TextManager;

    private string[] planetNames;
    public string[] PlanetNames { get { return planetNames; } }

    public TextAsset planetNamesFile;

    readonly char[] newlineCharacters = new[] { '\r', '\n' };
    readonly String _newlineString = @"\n";

    private void Awake()
    {
        if (TextManager == null) { TextManager = this; }
        else if (TextManager != this) { Destroy(this.gameObject); }

        // Splitting on both \r and \n with RemoveEmptyEntries drops the empty piece a CRLF pair
        // would leave. A literal backslash-n inside a line, as in A\nB, then becomes a real line
        // break.
        planetNames = planetNamesFile.text.Split(newlineCharacters, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < planetNames.Length; i++) {planetNames[i] = planetNames[i].Replace(_newlineString, Environment.NewLine);}
    }
}
