using System.Globalization;
using UnityEngine;

public static class ColorUtils
{
    /// <summary>
    /// Reads "#RRGGBB" or "#RRGGBBAA" (the # is optional); alpha is 1 when it is left out.
    /// </summary>
    public static Color ToColor(string p_hex)
    {
        string hex = p_hex.TrimStart('#');
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color32(r, g, b, a);
    }
}
