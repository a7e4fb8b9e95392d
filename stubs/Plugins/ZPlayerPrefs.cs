// Replacement for the ZPlayerPrefs preferences plug-in: the calls the game makes, kept in the
// engine's PlayerPrefs (a file), so the values last from one launch to the next.
using UnityEngine;

public static class ZPlayerPrefs
{
    static string password, salt;

    public static void Initialize(string newPassword, string newSalt) { password = newPassword; salt = newSalt; }
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
    public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
    public static void Save() { PlayerPrefs.Save(); }
}
