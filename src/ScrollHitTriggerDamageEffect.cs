/*
 * Relic effect that counts scrolls collected by the player's ScrollCollector and, every
 * hitThreshold collections, deals damage to one random living enemy. Setup resets the count and
 * subscribes; Cleanup unsubscribes and drops all onCountChanged listeners.
 */
using UnityEngine;

public class ScrollHitTriggerDamageEffect : BaseRelicEffect, IRelicDisplayInfoProvider
{
    [SerializeField]
    private int hitThreshold;
    [SerializeField]
    private int damage;
    [SerializeField]
    private GameObject hitEffectPrefab;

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
        Debug.Log($"현재 수집한 부적 :{hitCount}");
        if (hitCount >= hitThreshold)
        {
            // The count resets even when no enemy is alive, so that trigger is lost rather than
            // held.
            hitCount = 0;
            if(player.BattleSystem.AliveEnemies.Count > 0)
            {
                PlayRelicIconEffect();
                RandomEnemyDamage.DealRandomEnemyDamage(player, damage, hitEffectPrefab, 1);
            }
        }
        // Reported after the reset, so listeners see 0 on a trigger rather than the threshold.
        onCountChanged?.Invoke(hitCount);
    }

    public override void Cleanup()
    {
        collector.onScrollCollected -= OnScrollHit;
        onCountChanged = null;
    }
}
