/*
 * Battle-start relic effect whose ApplyEffect requests spawnCount scrolls from the player's scroll
 * spawner.
 */
using UnityEngine;

public class SpawnScrollsOnBattleStart : BaseStartBattleEffect
{
    [SerializeField] 
    private int spawnCount;

    protected override void ApplyEffect()
    {
        player.DeckEffectManager.ScrollSpawner.RequestSpawn(spawnCount);
    }
}
