using UnityEngine;

/// <summary>
/// A scroll that carries an explosion range detector; the explosion effect switches the detector on
/// to collect the scrolls around it.
/// </summary>
public class Scroll_Explosion : Scroll
{
    public GameObject rangeDetector;
}
