/*
 * Base for relics that count scroll spawns from the static ScrollSpawner event and fire
 * TriggerEffect once every threshold spawns, showing the running count on the icon.
 */
using UnityEngine;


public abstract class BaseSpawnScrollThresholdEffect : BaseRelicEffect
{
    [SerializeField] protected int threshold;
    protected int count;

    public override int DisplayCount => count;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        count = 0;
        ScrollSpawner.OnScrollSpawned += OnScrollSpawned;
    }

    private void OnScrollSpawned(bool isInitial)
    {
        // Spawns flagged as initial are not counted.
        if (isInitial) return;

        count++;

        // With threshold 3, the third spawn resets count to 0 and triggers; a threshold of 0 or
        // less triggers on every spawn.
        if (count >= threshold)
        {
            // The count is reset before TriggerEffect runs, so overrides see it at 0.
            count = 0;
            TriggerEffect();
        }

        // The icon is notified after the reset, so it shows 0 rather than the threshold.
        NotifyCountChanged();
    }

    public override void Cleanup()
    {
        // Must pair with the subscription in Setup; the event is static and would otherwise keep
        // calling this instance.
        ScrollSpawner.OnScrollSpawned -= OnScrollSpawned;
    }

    protected virtual void TriggerEffect()
    {
        PlayRelicIconEffect();
    }
}
