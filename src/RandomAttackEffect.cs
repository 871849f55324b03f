/*
 * Attack that spreads its hits over random targets. Initialise installs a RandomTargetDelayHit
 * pattern before the base setup, and the shoot pattern receives targetCount. Both OnHit overloads
 * send targetCount, damage, hitCount and buffs straight to that hit pattern instead of the base
 * OnHit. The pierce buff is disallowed.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class RandomAttackEffect : AttackEffect
{
    [SerializeField] private int targetCount;

    protected override bool allowPierceBuff => false;

    protected override string DeckDescKey => "Deck_Random_Target_Attack";

    protected override string description => string.Format(LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), targetCount, value);

    protected override void Initialise(Entity entity, ScrollSO scrollSO)
    {
        // Assigned before calling the base so this pattern is already in place during base setup.
        hitPattern = new RandomTargetDelayHit();

        base.Initialise(entity, scrollSO);
    }
    protected override IEnumerator ExcuteAction(Player user)
    {
        yield return shootPattern.Execute(user, this, Damage, targetCount);
    }

    public override void OnHit(Player user, Entity target, int baseDamage)
    {
        hitPattern.Hit(user, target, targetCount, baseDamage, hitCount, buffs);
    }

    public override void OnHit(Enemy enemy, Entity target, int damage, float fold = 1)
    {
        hitPattern.Hit(enemy, target, targetCount, damage, hitCount, buffs);
    }
}
