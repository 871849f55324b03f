/*
 * Exposes a fixed 0.8 Ratio; its ModifyShield returns the shield value unchanged.
 */
using UnityEngine;

public class DebuffBreak : StatusBase
{
    private float ratio = 0.8f;

    public float Ratio => ratio;

    public override int ModifyShield(int shield)
    {
        return shield;
    }
}
