/*
 * Counts scrolls the player collects in a turn. When the count reaches conditionCount, the first
 * alive drag projectile may collide one more time. The count is zeroed at the end of the player's
 * turn.
 */
using UnityEngine;

public class CollectScroll : BaseRelicEffect
{

    private int count = 0;
    [SerializeField] int conditionCount;
    private ScrollCollector collector;

    [SerializeField] private GameObject effectPrefab;
    public override int DisplayCount => count;
    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        collector = player.ScrollCollector;
        collector.onScrollCollected += OnScrollCollected;

        // Reset runs when the player's turn ends, so the count only spans one turn.
        player.BattleSystem.OnMyTurnEnded += Reset;
    }

    public override void Cleanup()
    {
        if (collector != null)
        {
            collector.onScrollCollected -= OnScrollCollected; 
        }
    }

    private void OnScrollCollected(CollectedScroll collectedScroll)
    {
        count++;
        NotifyCountChanged();
        // This checks equality, not at-least. If no drag projectile is alive when the count hits
        // conditionCount, the count is kept and later collections go past it, so it cannot fire
        // again until Reset zeroes it.
        if (count == conditionCount)
        {
            var projectile = player.WeaponBehavior.AliveDragProjectiles;
            if (projectile.Count > 0)
            {
                // Only the first projectile in the list gets the extra collision.
                projectile[0].AddMaxCollisionCount(1);
                PlayRelicIconEffect();
                count = 0;
            }
        }
    }

    private void Reset()
    {
        count = 0;
        NotifyCountChanged();
    }

}
