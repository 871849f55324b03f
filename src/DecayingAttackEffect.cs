/*
 * Attack effect whose damage drops by decrementValue for each recorded use of the same deck entry,
 * never going below zero. Uses are counted in the player's DeckEffectManager under the currently
 * executing deck, so the player and enemy paths share one counter. Each Execute runs the base
 * attack before counting, then remembers the player and the deck entry for the description.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

public class DecayingAttackEffect : AttackEffect, IDynamicDescription
{
    [SerializeField]
    private int decrementValue;

    // 이펙트가 실행되어야 변경값 반영 가능.
    private Player player;
    private DeckData currentDeckData;

    protected override string DeckDescKey => "Deck_DecayingAttack";

    protected override string description
    {
        get
        {
            string desc;
            var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            if (player == null)
            {
                desc = string.Format(loc, value, decrementValue);
            }
            else
            {
                // After a use, the description shows the damage the next use would deal. For
                // example, value 10, decrementValue 3 and count 2 give 4.
                var count = player.DeckEffectManager.GetScrollUseCount(currentDeckData);
                var damageValue = SetDecayedDamage(player, count);
                desc = string.Format(loc, damageValue, decrementValue);
            }

            return desc;
        }
    }

    public string GetStaticDescription()
    {
        var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
        return string.Format(loc, value, decrementValue);
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return base.Execute(user, scrollSO);

        var deckData = _GDM.CurrentlyExecutingDeck;
        // The count goes up only after the base attack, so damage computed during that attack
        // still uses the earlier count.
        user.DeckEffectManager.IncrementScrollUseCount(deckData);
        player = user;
        currentDeckData = deckData;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        yield return base.Execute(enemy, scrollSO, fold);

        var deckData = _GDM.CurrentlyExecutingDeck;
        player = enemy.BattleSystem.Player;
        player.DeckEffectManager.IncrementScrollUseCount(deckData);
        currentDeckData = deckData;
    }

    protected override int GetDamageAmount(Player user, ScrollSO scrollSO)
    {
        var isCritical = false;
        var deckData = _GDM.CurrentlyExecutingDeck;
        var count = user.DeckEffectManager.GetScrollUseCount(deckData);
        var damageValue = SetDecayedDamage(user, count);

        // A pending forced critical is consumed first and skips the random roll. Otherwise
        // Random.Range(0, 100) yields 0 to 99, so CriticalChance 25 crits on 25 of 100 rolls, and
        // a crit doubles the decayed damage.
        if (user.ConsumeForceCritical()) isCritical = true;
        else if (Random.Range(0, 100) < user.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
            damageValue *= 2;

        return ApplyCommonDamageBonuses(user, scrollSO, damageValue);

    }

    int SetDecayedDamage(Player user, int count)
    {
        // The result is clamped at zero. With value 10 and decrementValue 3, uses give 10, 7, 4
        // and 1, then 0 from the fifth use on.
        return Mathf.Max(value - (decrementValue * count), 0);
    }
}
