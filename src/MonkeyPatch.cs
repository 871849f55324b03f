/*
 * Holds a global screen-position override that GetMousePosition returns in place of
 * Input.mousePosition while active. ResetOverride only clears the flag and leaves the last
 * position stored.
 */
using UnityEngine;

public static class MonkeyPatch
{
    public static bool IsOverrideActive { get; private set; }
    private static Vector3 overridePosition = Vector3.zero;
    public static void OverrideMousePosition(Vector3 screenPos)
    {
        IsOverrideActive = true;
        overridePosition = screenPos;
    }
    public static void ResetOverride()
    {
        IsOverrideActive = false;
    }
    public static Vector3 GetMousePosition()
    {
        if (!IsOverrideActive)
        {
            return Input.mousePosition;
        }
        return overridePosition;
    }
}
