/*
 * Relic effect that asks DeckEffectManager to summon a Wisp for summonDuration turns dealing
 * damage; the summon happens in Setup, and the ApplyEffect hook is empty.
 */
using UnityEngine;

public class SummonWispOnBattleStartEffect : BaseStartBattleEffect
{
    [SerializeField]
    private int summonDuration; // 소환 지속 턴
    [SerializeField]
    private int damage;         // 적에게 줄 기본 피해량

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        SpawnWisp();
    }

    protected override void ApplyEffect()
    {
        
    }

    public void SpawnWisp()
    {
        // DeckEffectManager에게 Wisp 소환 요청
        player.DeckEffectManager.SummonWisp(player, summonDuration, damage);
    }
}
