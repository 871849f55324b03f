using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1턴간 상대방에게 보호막 추가 불가 디버프
/// </summary>
public class AddShieldBlockEffect : BuffEffect
{
    protected override string DeckDescKey => "Deck_NoShieldThisTurn";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // The opponent is the preset target, or else the first living enemy; always one stack,
        // whatever value is.
        Entity opponent = target != null ? target : user.BattleSystem.AliveEnemies[0];
        var cur = opponent.StatusMgr.GetDebuffBaseForType(eDebuffType.ShieldBlock);
        opponent.StatusMgr.AddBuff(cur, 1);
        user.PlayPositiveAnim();
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        // With fold below 0.5 this rounds to zero stacks.
        var buffValue = Mathf.RoundToInt(1 * fold);
        // An enemy's opponent is the player.
        Entity opponent = enemy.BattleSystem.Player;
        var curBuffBase = opponent.StatusMgr.GetDebuffBaseForType(eDebuffType.ShieldBlock);
        opponent.StatusMgr.AddBuff(curBuffBase, buffValue);

        yield return new WaitForSeconds(delay);
    }
}
