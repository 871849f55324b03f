/*
 * Summons a wisp lasting summonDuration turns with value as its power. The enemy version scales
 * power by fold and still goes through the player's DeckEffectManager, passing the enemy as the
 * summoner.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class SummonEffect : BaseDeckEffect
{
    private int summonDuration = 3;

    protected override string DeckDescKey => "Deck_Summon_Wisp";

    /// <summary>
    /// Placeholders are the duration first, then value.
    /// </summary>
    protected override string description => string.Format(LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), summonDuration, value);

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.DeckEffectManager.SummonWisp(user, summonDuration, value);
        user.PlayPositiveAnim(null);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        int power = Mathf.RoundToInt(value * fold);
        enemy.BattleSystem.Player.DeckEffectManager.SummonWisp(enemy, summonDuration, power);

        yield return new WaitForSeconds(delay);
    }
}
