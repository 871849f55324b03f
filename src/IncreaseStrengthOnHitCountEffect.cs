/*
 * Counts scrolls the player collects during a turn and adds strengthAmount power each time the
 * count reaches conditionCount. The count shows on the icon and is zeroed when the player's turn
 * ends.
 */
using UnityEngine;

public class IncreaseStrengthOnHitCountEffect : BaseRelicEffect
{
    private int count = 0;
    [SerializeField] int conditionCount;
    [SerializeField] int strengthAmount;
    private ScrollCollector collector;

    public override int DisplayCount => count;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        // Without a player, no handler is attached.
        if (player != null)
        {
            collector = player.ScrollCollector;
            collector.onScrollCollected += OnScrollCollected;

            // The turn-end reset keeps the count within one turn.
            player.BattleSystem.OnMyTurnEnded += ResetPerTurn;
        }
    }

    public override void Cleanup()
    {
        base.Cleanup();
        // Unhooks both handlers attached in Setup.
        if (collector != null)
        {
            collector.onScrollCollected -= OnScrollCollected;
        }

        if (player != null)
        {
            player.BattleSystem.OnMyTurnEnded -= ResetPerTurn;
        }
    }

    private void OnScrollCollected(CollectedScroll collectedScroll)
    {
        count++;
        NotifyCountChanged();

        // With conditionCount 3, the third collection adds power and resets the count, so six
        // collections in one turn grant it twice.
        if (count >= conditionCount)
        {
           

            Debug.Log($"유물 효과: 부적 {conditionCount}개 수집! 힘 {strengthAmount} 증가.");

            player.AddPower(strengthAmount);
            PlayRelicIconEffect();
            count = 0;
        }
    }

    /// <summary>
    /// Zeroes the count and refreshes the icon at the end of each player turn.
    /// </summary>
    private void ResetPerTurn()
    {
        count = 0;
        NotifyCountChanged();
    }
}
