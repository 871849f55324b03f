/*
 * Relic effect that counts AfterScrollCollectPhase triggers and, when shotCounter reaches
 * shotInterval, requests scrollSpawnCount scrolls from the spawner and resets the count.
 * DisplayCount shows shotCounter, and NotifyCountChanged runs after every counted trigger.
 */
using UnityEngine;

public class ScrollOnSeventhEffect : BaseRelicEffect
{
    [SerializeField]
    private int scrollSpawnCount;
    [SerializeField]
    private int shotInterval;

    private int shotCounter;
    public override int DisplayCount => shotCounter;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        shotCounter = 0;
    }

    public override void Trigger(RelicEffectTrigger trigger, Entity owner)
    {
        if (trigger != RelicEffectTrigger.AfterScrollCollectPhase)
            return;

        shotCounter++;

        // With an interval of 7 the seventh trigger spawns scrolls and the display shows 0.
        if (shotCounter >= shotInterval)
        {
            PlayRelicIconEffect();
            player.DeckEffectManager.ScrollSpawner.RequestSpawn(scrollSpawnCount);
            shotCounter = 0;
        }

        NotifyCountChanged();
    }
}
