using UnityEngine;

/// <summary>
/// Spawns scrolls on the first hit taken, then disables itself.
/// </summary>
public class SpawnScrollsOnFirstHitEffect : BaseRelicEffect
{
    [SerializeField]
    private int spawnCount;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);

        // 플레이어 OnDamaged에 핸들러 등록
        this.player.OnDamaged += OnPlayerDamaged;
    }

    private void OnPlayerDamaged(Entity damagedEntity)
    {
        // Any damage event counts, whatever its source.
        PlayRelicIconEffect();

        //부적 생성
        player.DeckEffectManager.ScrollSpawner.RequestSpawn(spawnCount);

        // Relic Disable
        SetAvailable(false);

        // 더 이상 감지할 필요가 없으므로 핸들러 제거
        player.OnDamaged -= OnPlayerDamaged;
    }
    public override void Cleanup()
    {
        if(player != null)
        player.OnDamaged -= OnPlayerDamaged;
    }
}
