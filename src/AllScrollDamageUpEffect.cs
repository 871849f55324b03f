/*
 * Relic effect applied once in Setup: it shortens the scroll spawner's respawn by spawnReduce and
 * gives the player addStrength stacks of Strength.
 */
using UnityEngine;

public class AllScrollDamageUpEffect : BaseRelicEffect
{
    [SerializeField]
    private int addStrength;
    [SerializeField]
    private int spawnReduce;


    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        player.DeckEffectManager.ScrollSpawner.SetRelicRespawnReduction(spawnReduce);
        player.StatusMgr.AddBuff(player.StatusMgr.GetBuffBaseForType(eBuffType.Strength), addStrength);
    }
}
