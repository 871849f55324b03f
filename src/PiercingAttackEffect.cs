/*
 * Attack effect that passes through a fixed number of targets. Initialise installs a
 * FixedCountPassThrough with passThroughCount and copies its count into remainCount, which
 * ExcutedAction counts down.
 */
using I2.Loc;
using UnityEngine;


public class PiercingAttackEffect : AttackEffect
{
    [Header("관통 횟수")]
    [SerializeField]
    private int passThroughCount = 1;

    private int remainCount;

    protected override bool allowPierceBuff => false;

    protected override string DeckDescKey => "Deck_Piercing_Attack";

    protected override string description
    {
        get
        {
            var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            return string.Format(loc, value, passThroughCount);
        }
    }

    protected override void Initialise(Entity entity, ScrollSO scrollSO)
    {
        base.Initialise(entity, scrollSO);
        PassThroughStrategy = new FixedCountPassThrough(entity, passThroughCount);
        remainCount = PassThroughStrategy.PassThroughCount;
    }

    public override void ExcutedAction()
    {
        // IsExcutedAction is set only when the count drops below zero, so passThroughCount 1
        // finishes on the second call.
        remainCount--;

        if (remainCount < 0)
        {
            IsExcutedAction = true;
        }
    }
}
