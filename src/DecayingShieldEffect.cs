/*
 * Shield effect that grants value minus decrementValue per prior use of the same deck entry,
 * floored at zero. Uses are counted in the player's DeckEffectManager under the currently
 * executing deck. The count only rises when a positive shield is actually granted, so it stops
 * growing once the shield reaches zero.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

public class DecayingShieldEffect : ShieldEffect, IDynamicDescription
{
    [SerializeField]
    private int decrementValue;

    // 이펙트가 실행되어야 변경값 반영 가능.
    private Player player;
    private DeckData currentDeckData;

    protected override string DeckDescKey => "Deck_DecayingShield";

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
                // Shows the amount the next use would grant, not the base value.
                var count = player.DeckEffectManager.GetScrollUseCount(currentDeckData);
                var shieldValue = Mathf.Max(value - (decrementValue * count), 0);
                desc = string.Format(loc, shieldValue, decrementValue);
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
        var deckData = _GDM.CurrentlyExecutingDeck;
        var count = user.DeckEffectManager.GetScrollUseCount(deckData);
        var shieldValue = Mathf.Max(value - (decrementValue * count), 0);

        // With value 5 and decrementValue 2, uses grant 5, 3 and 1, then 0. At 0 only the positive
        // animation plays and the count stays put.
        if (shieldValue > 0)
        {
            user.AddShield(shieldValue);
            user.DeckEffectManager.IncrementScrollUseCount(deckData);
            player = user;
            currentDeckData = deckData;
        }
        else
        {
            user.PlayPositiveAnim();
        }

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        var deckData = _GDM.CurrentlyExecutingDeck;
        // The enemy path counts uses on the battle's player, sharing the counter with the player
        // path. It sets player even when nothing is granted.
        player = enemy.BattleSystem.Player;
        var count = player.DeckEffectManager.GetScrollUseCount(deckData);
        var shieldValue = Mathf.Max(value - (decrementValue * count), 0);
        // fold applies after the decay. With value 10, decrementValue 3, count 1 and fold 2, the
        // decay gives 7 and fold turns it into 14.
        shieldValue = Mathf.RoundToInt(shieldValue * fold);

        if (shieldValue > 0)
        {
            enemy.AddShield(shieldValue);
            player.DeckEffectManager.IncrementScrollUseCount(deckData);
            currentDeckData = deckData;
        }

        yield return new WaitForSeconds(delay);
    }
}
