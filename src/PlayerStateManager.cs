/*
 * Keeps the player's one-shot combat flags and the poison-on-next-attack charges. Player reads
 * PoisonOnAttackValue when preparing on-hit effects.
 */
using UnityEngine;

public class PlayerStateManager : MonoBehaviour
{
    public bool HasGuaranteedCritOnNextDamage { get; private set; }
    public bool ShouldNegateNextDebuff { get; private set; }
    public bool IsShieldGainDoubledThisTurn { get; private set; }
    public int PoisonOnAttackCharges { get; private set; }
    public int PoisonOnAttackValue { get; private set; }
    
    public void SetGuaranteedCrit() => HasGuaranteedCritOnNextDamage = true;
    public void SetNegateDebuff() => ShouldNegateNextDebuff = true;
    public void SetShieldGainDoubled(bool isDoubled) => IsShieldGainDoubledThisTurn = isDoubled;

    /// <summary>
    /// Charges accumulate across calls, but the value is replaced by the latest call.
    /// </summary>
    public void AddPoisonOnNextAttack(int charges, int value)
    {
        PoisonOnAttackCharges += charges;
        PoisonOnAttackValue = value;
    }

    /// <summary>
    /// Does nothing at zero charges. When the last charge is used, the value drops back to 0.
    /// </summary>
    public void ConsumePoisonOnNextAttack()
    {
        if (PoisonOnAttackCharges > 0)
        {
            PoisonOnAttackCharges--;
            if (PoisonOnAttackCharges == 0)
            {
                PoisonOnAttackValue = 0;
            }
        }
    }

    /// <summary>
    /// Clears only the three flags. The poison charges and value are left unchanged.
    /// </summary>
    public void ResetAllStates()
    {
        HasGuaranteedCritOnNextDamage = false;
        ShouldNegateNextDebuff = false;
        IsShieldGainDoubledThisTurn = false;
    }
}
