/*
 * Applies the break debuff for value, scaled by fold on the enemy side, either to the caster
 * itself or to its opponent. affectsPlayer chooses both the side and the text key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 방어구 파괴 효과, 공격 피해를 N%추가로 받습니다.
/// </summary>
public class BreakEffect : BuffEffect
{
    [SerializeField] private bool affectsPlayer;
    protected override string DeckDescKey => this.affectsPlayer == false ? "Deck_Apply_Break" : "Deck_Apply_Break_Self";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        if (affectsPlayer)
        {
            user.ApplyBreakDebuff(value);
        }
        else if (target != null)
        {
            target.ApplyBreakDebuff(value);
        }
        else
        {
            user.BattleSystem.AliveEnemies[0].ApplyBreakDebuff(value);
        }

        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);

        if (affectsPlayer)
        {
            enemy.ApplyBreakDebuff(buffValue);
        }
        else
        {
            // For an enemy, the opponent is the player.
            enemy.BattleSystem.Player.ApplyBreakDebuff(buffValue);
        }

        yield return new WaitForSeconds(delay);
    }
}
