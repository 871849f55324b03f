/*
 * Attack whose damage grows with how often the executing deck has been used: value plus
 * increaseValue times a use count kept by the player's DeckEffectManager. Execute runs the base
 * attack first, then stores the player and deck for the dynamic description and raises the count.
 * The enemy path reads and raises the player's counter too.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class StackingDamageEffect : AttackEffect, IDynamicDescription
{
    [SerializeField] private int increaseValue;

    /// <summary>
    /// Both stay null until the first Execute, and while player is null the description falls back
    /// to the static numbers.
    /// </summary>
    private Player player;
    private DeckData currentDeckData;

    protected override string DeckDescKey => "Deck_Stacking_Damage";

    protected override string description
    {
        get
        {
            string desc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");

            if (player == null)
            {
                return string.Format(desc, value, increaseValue);
            }

            // After two uses with value 4 and increaseValue 3, the description shows 4+3*2=10.
            int useCount = player.DeckEffectManager.GetScrollUseCount(currentDeckData);
            int finalDamage = value + (increaseValue * useCount);

            return string.Format(desc, finalDamage, increaseValue);
        }
    }

    /// <summary>
    /// Always formats the base value, whatever the use count.
    /// </summary>
    public string GetStaticDescription()
    {
        string desc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
        return string.Format(desc, value, increaseValue);
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // The count is raised only after the base attack has finished.
        yield return base.Execute(user, scrollSO);

        DeckData deckData = SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck;
        player = user;
        currentDeckData = deckData;

        // 사용 횟수 증가
        user.DeckEffectManager.IncrementScrollUseCount(deckData);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        yield return base.Execute(enemy, scrollSO, fold);
        DeckData deckData = SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck;
        player = enemy.BattleSystem.Player;
        currentDeckData = deckData;

        enemy.BattleSystem.Player.DeckEffectManager.IncrementScrollUseCount(deckData);
    }

    protected override int GetDamageAmount(Player user, ScrollSO scrollSO)
    {
        bool isCritical = false;

        // Reads the deck that is executing now, not the cached currentDeckData.
        DeckData deckData = SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck;
        int useCount = user.DeckEffectManager.GetScrollUseCount(deckData);
        // value 4, increaseValue 3, three prior uses: 13, or 26 on a critical, before bonuses.
        int damageAmount = value + (increaseValue * useCount);

        // If ConsumeForceCritical returns true the random roll is skipped; Range(0, 100) makes
        // CriticalChance a percentage.
        if (user.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (UnityEngine.Random.Range(0, 100) < user.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            damageAmount *= 2;
        }

        return ApplyCommonDamageBonuses(user, scrollSO, damageAmount);
    }

    protected override int GetDamageAmount(Enemy enemy, ScrollSO scrollSO)
    {
        bool isCritical = false;

        // 효과 횟수에 따른 일정 비율의 데미지 추가 효과.
        DeckData deckData = SingletonPass<GameDataManager>.instance.CurrentlyExecutingDeck;
        // Reads the player's counter, so enemy and player uses of the same deck data share one
        // count.
        int useCount = enemy.BattleSystem.Player.DeckEffectManager.GetScrollUseCount(deckData);

        int damageAmount = value + (increaseValue * useCount);

        if (enemy.ConsumeForceCritical()) 
        {
            isCritical = true;
        }
        else if (UnityEngine.Random.Range(0, 100) < enemy.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            damageAmount *= 2;
        }

        // This method applies neither fold nor the common damage bonuses.
        return damageAmount;
    }
}
