/*
 * Strips the opponent's shield. The player side clears the first alive enemy's shield after a
 * positive animation, and the enemy side clears the player's shield; each then waits for the
 * delay.
 */
using System.Collections;
using UnityEngine;

public class RemoveShieldEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_Remove_Enemy_Shield";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.PlayPositiveAnim(null);

        // Requires at least one alive enemy.
        user.BattleSystem.AliveEnemies[0].DeleteShield();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        enemy.BattleSystem.Player.DeleteShield();

        yield return new WaitForSeconds(delay);
    }
}
