/*
 * Applies the Suppression debuff, with stacks set by the effect's value, to a target chosen by
 * targetType. From the player side, SingleEnemy means the first alive enemy and Player means the
 * user, and a positive animation plays. From the enemy side the roles flip: SingleEnemy hits the
 * player and Player hits the enemy itself, with stacks scaled by fold and rounded.
 */
using System.Collections;
using UnityEngine;

public class PowerDrainEffect : BuffEffect
{
    [SerializeField] private TargetType targetType;

    private string enemyDescKey = "Deck_Suppression_Enemy";
    private string playerDescKey = "Deck_Suppression_Player";

    protected override string DeckDescKey => targetType == TargetType.SingleEnemy
        ? enemyDescKey
        : playerDescKey;

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        Entity targetEntity = null;

        switch (targetType)
        {
            case TargetType.SingleEnemy:
                // Requires AliveEnemies to hold at least one entry.
                targetEntity = user.BattleSystem.AliveEnemies[0];
                break;

            case TargetType.Player:
                targetEntity = user;
                break;
        }

        // Any other targetType leaves the target null, so no debuff is applied and no animation
        // plays.
        if (targetEntity != null)
        {
            StatusBase statusBase = targetEntity.StatusMgr.GetDebuffBaseForType(eDebuffType.Suppression);
            targetEntity.StatusMgr.AddBuff(statusBase, value);

            user.PlayPositiveAnim(this);
        }

        yield return null;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        Entity targetEntity = null;
        // value 3 with fold 1.5 gives 4.5, which Unity rounds half to even, giving 4 stacks.
        int amount = Mathf.RoundToInt(value * fold);

        switch (targetType)
        {
            case TargetType.SingleEnemy:
                targetEntity = enemy.BattleSystem.Player;
                break;

            case TargetType.Player:
                targetEntity = enemy;
                break;
        }

        if (targetEntity != null)
        {
            StatusBase statusBase = targetEntity.StatusMgr.GetDebuffBaseForType(eDebuffType.Suppression);
            targetEntity.StatusMgr.AddBuff(statusBase, amount);
        }

        yield return null;
    }
}
