/*
 * Attack that, on the player's side, strikes every living enemy with one multi-target hit pattern,
 * while enemy use hits only the given target; pierce buffs are refused.
 */
using UnityEngine;

/// <summary>
/// 적 전체 공격
/// </summary>
public class AllEnemyAttackEffect : AttackEffect
{
    protected override bool allowPierceBuff => false;
    protected override string DeckDescKey => "Deck_All_Enemies_Attack";

    protected override void Initialise(Entity entity, ScrollSO scrollSO)
    {
        // Swapped in before base.Initialise so that the completion callback set there is attached
        // to this multi-target pattern.
        hitPattern = new MultiTargetHit();
        base.Initialise(entity, scrollSO);
    }

    public override void OnHit(Player user, Entity target, int baseDamage) 
    {
        hitPattern.Hit(user, user.BattleSystem.AliveEnemies,baseDamage, hitCount);

        foreach (var buff in buffs)
        {
            // Attached buffs still go only to the single target passed in, not to every enemy that
            // was hit.
            buff.SetTarget(target);
            user.StartCoroutine(buff.Execute(user));
        }
    }

    public override void OnHit(Enemy enemy, Entity target, int damage, float fold = 1f)
    {
        hitPattern.Hit(enemy, target, damage, hitCount);

        foreach (var buff in buffs)
        {
            buff.SetTarget(target);
            enemy.StartCoroutine(buff.Execute(enemy, null, fold));
        }
    }
}
