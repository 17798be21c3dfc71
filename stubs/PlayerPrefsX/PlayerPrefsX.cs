// Small working replacement for the PlayerPrefsX helper: colours kept in PlayerPrefs; an unset colour reads Color.clear.
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetColor(string key, Color color) =>
        PlayerPrefs.SetString(key, string.Join(";", new[] { color.r, color.g, color.b, color.a }.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));

    public static Color GetColor(string key)
    {
        string value = PlayerPrefs.GetString(key);
        if (value == "") return Color.clear;
        float[] c = value.Split(';').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return new Color(c[0], c[1], c[2], c[3]);
    }
}
