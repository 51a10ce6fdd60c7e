using UnityEngine;

public static class Utility
{
    /// <summary>
    /// "#RRGGBB" to an opaque colour.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        int rgb = System.Convert.ToInt32(hex.Substring(1), 16);
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
    }
}
