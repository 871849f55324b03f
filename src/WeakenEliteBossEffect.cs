/*
 * Battle-start relic effect that cuts elite and boss enemies' HP by a fraction of their max HP.
 * Its Trigger overload, taking the enemy and its EnemySO, acts only on OnBattleStart; ApplyEffect
 * is empty. Setup clears hasTriggeredThisBattle, which a reduction sets and CanTrigger reports.
 */
using UnityEngine;

public class WeakenEliteBossEffect : BaseStartBattleEffect
{
    /// <summary>
    /// Inspector range is 0 to 1; at 1 the reduction equals MaxHp.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float hpReduceRatio;

    private bool hasTriggeredThisBattle = false;
    public override bool CanTrigger => hasTriggeredThisBattle;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        hasTriggeredThisBattle = false;
    }

    public override void Trigger(RelicEffectTrigger trigger, Enemy enemy, EnemySO enemySO)
    {
        if (trigger != RelicEffectTrigger.OnBattleStart)
            return;

        // Normal enemies are left untouched. Example: 150 max HP at a ratio of 0.2 gives
        // RoundToInt(30) = 30 HP removed.
        if (enemySO.EnemyKind == EnemyKind.Elite || enemySO.EnemyKind == EnemyKind.Boss)
        {
            PlayRelicIconEffect();

            int reduceHP = Mathf.RoundToInt(enemy.MaxHp * hpReduceRatio);
            enemy.ReduceHp(reduceHP);

            hasTriggeredThisBattle = true;
        }
    }

    protected override void ApplyEffect()
    {
        
    }
}
