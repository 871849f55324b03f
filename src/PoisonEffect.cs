/*
 * Applies poison damage in one of three modes set by serialized fields. A targetCount of -1 hits
 * every alive enemy. useRandomTarget hits random enemies targetCount times. Otherwise the set
 * target is hit, or the first targetCount enemies. The description picks the matching localized
 * string. On the player side, the amount first passes through relic modifiers. On the enemy side,
 * it is scaled by fold and every hit goes to the player.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class PoisonEffect : BuffEffect
{
    private const string KEY_SINGLE = "Deck_Poison_Single";
    private const string KEY_ALL = "Deck_Poison_All";
    private const string KEY_RANDOM = "Deck_Poison_Random";

    /// <summary>
    /// -1 means all enemies; any other value is a hit count in random mode or a cap otherwise.
    /// </summary>
    [SerializeField] private int targetCount = 1;
    [SerializeField] private bool useRandomTarget;

    protected override string description
    {
        get
        {
            // The -1 check comes before the random flag, so the all-target text wins even if
            // useRandomTarget is set.
            if (targetCount == -1)
                return string.Format(LocalizationManager.GetTranslation($"DeckDesc/{KEY_ALL}"), this.value);

            if (useRandomTarget == true)
                return string.Format(LocalizationManager.GetTranslation($"DeckDesc/{KEY_RANDOM}"), this.targetCount, this.value);

            return string.Format(LocalizationManager.GetTranslation($"DeckDesc/{KEY_SINGLE}"), this.value);
        }
    }

    private int baseValue;

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var finalValue = value;

        delay = 0.7f;

        // Relics may change the poison amount before any enemy is hit.
        finalValue = user.RelicMgr.ModifyDebuffValue(eDebuffType.Poison, finalValue);
        // 기본 독 추가.
        var aliveEnemies = user.BattleSystem.AliveEnemies;
        if (useRandomTarget == true)
        {
            // With one enemy, every hit goes to it, so targetCount 3 poisons it three times.
            if (aliveEnemies.Count == 1)
            {
                var enemy = aliveEnemies[0];
                for (int i = 0; i < targetCount; i++)
                    enemy.ApplyPoisonDamage(finalValue);
            }
            else
            {
                for (int i = 0; i < targetCount; i++)
                {
                    // The integer Random.Range excludes its maximum, so the index stays within the
                    // list, and the same enemy can be picked more than once.
                    var index = UnityEngine.Random.Range(0, aliveEnemies.Count);

                    aliveEnemies[index].ApplyPoisonDamage(finalValue);
                }
            }
        }
        else
        {
            // A set target takes the poison once, and targetCount is ignored.
            if (target)
                target.ApplyPoisonDamage(finalValue);
            else
            {
                // With 3 alive enemies, targetCount 2 poisons the first two and -1 poisons all
                // three; with 1 alive, targetCount 2 poisons just that one.
                var count = targetCount == -1 ? aliveEnemies.Count : Mathf.Min(targetCount, aliveEnemies.Count);
                for (int i = 0; i < count; i++)
                    aliveEnemies[i].ApplyPoisonDamage(finalValue);
            }
        }

        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
        var finalValue = Mathf.RoundToInt(value * fold);
        delay = 0.7f;

        // 기본 독 추가.
        baseValue = finalValue;

        var player = enemy.BattleSystem.Player;
        if (useRandomTarget == true)
        {
            // Against the player there is one possible target, so random mode applies poison to it
            // targetCount times.
            for (int i = 0; i < targetCount; i++)
                player.ApplyPoisonDamage(baseValue);
        }
        else
        {
            if (target)
                target.ApplyPoisonDamage(baseValue);
            else
                player.ApplyPoisonDamage(baseValue);
        }

        yield return new WaitForSeconds(delay);
    }
}
