/*
 * Raises the damage of wisps by value and forces each one to attack once. The player side affects
 * only player-owned wisps and the enemy side only wisps not owned by the player, both taken from
 * the player's DeckEffectManager summon list. value is not scaled by fold on the enemy side.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 씨앗 강화 부적.
/// </summary>
public class WispEnhanceEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Summon_Wisp_Enhance";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        int newDamage = value;

        foreach (var summon in user.DeckEffectManager.ActiveSummons)
        {
            // Summons that are not wisps, or belong to the other side, are skipped.
            if (summon is Wisp wisp && wisp.IsOwnerPlayer == true)
            {
                wisp.IncreaseDamage(newDamage);

                wisp.ForceAttackOnce();
            }
        }

        user.PlayPositiveAnim(null);
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int newDamage = value;

        foreach (var summon in enemy.BattleSystem.Player.DeckEffectManager.ActiveSummons)
        {
            if (summon is Wisp wisp && wisp.IsOwnerPlayer == false)
            {
                wisp.IncreaseDamage(newDamage);

                wisp.ForceAttackOnce();
            }
        }

        yield return new WaitForSeconds(delay);
    }
}
