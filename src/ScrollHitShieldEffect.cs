/*
 * Relic effect that counts scrolls collected by the player's ScrollCollector and, on the
 * hitThreshold-th collection, shields the player. Setup resets the count and subscribes to
 * onScrollCollected; Cleanup unsubscribes.
 */
using UnityEngine;

public class ScrollHitShieldEffect : BaseRelicEffect, IRelicDisplayInfoProvider
{
    [SerializeField]
    private int hitThreshold = 5;
    [SerializeField]
    private int shieldAmount = 6;

    public event System.Action<int> onCountChanged;
    public int CurrentCount => hitCount;

    private ScrollCollector collector;
    private int hitCount = 0;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        hitCount = 0;
        this.player = player;
        collector = player.ScrollCollector;
        collector.onScrollCollected += OnScrollHit;
    }

    private void OnScrollHit(CollectedScroll collectedScroll)
    {
        hitCount++;
        // Listeners see each new count, then 0 after a trigger. Example with threshold 5: counts 1
        // to 5 are reported, then 0 along with shieldAmount shield.
        onCountChanged?.Invoke(hitCount);

        if (hitCount >= hitThreshold)
        {
            PlayRelicIconEffect();

            hitCount = 0;

            player.AddShield(shieldAmount);
            onCountChanged?.Invoke(hitCount);
        }
    }

    public override void Cleanup()
    {
        if (collector != null)
        {
            collector.onScrollCollected -= OnScrollHit;
        }
    }
}
