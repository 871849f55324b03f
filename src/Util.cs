/*
 * Formats seconds as a clock string and toggles one layer in a collider's exclusion mask.
 */
using UnityEngine;

public class Util
{
    public static string FormatTime(float sec)
    {
        // For example, 3725 gives 1 hour, 125 % 60 = 5 seconds and 2 minutes, formatted as
        // "01:02:05".
        float hours = Mathf.FloorToInt(sec / 3600);
        float minutes = Mathf.FloorToInt((sec % 3600) / 60);
        float seconds = Mathf.FloorToInt((sec % 3600) % 60);
        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    public static void SetExcludeLayer(Collider2D col, int layer, bool exclude)
    {
        var mask = col.excludeLayers;
        // Layer 8 gives bit 256. OR sets it and AND with the complement clears it, while other
        // layers stay unchanged.
        int bit = 1 << layer;

        col.excludeLayers = exclude ? (mask | bit) : (mask & ~bit);
    }
}
