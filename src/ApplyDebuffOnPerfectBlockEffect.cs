/*
 * Relic effect that punishes an enemy hit which deals no HP damage to the player. Setup subscribes
 * to the player's OnDamaged event and Cleanup unsubscribes; the handler checks the attacker and
 * the player's LastHpDamageTaken, then adds the chosen debuff to the enemy.
 */
using UnityEngine;

public class ApplyDebuffOnPerfectBlockEffect : BaseRelicEffect
{
    [SerializeField]
    private eDebuffType debuffToApply = eDebuffType.Chills; 
    [SerializeField]
    private int debuffAmount = 1;


    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        if (player != null)
            player.OnDamaged += OnPlayerDamaged;
    }

    public override void Cleanup()
    {
        base.Cleanup();
        if (this.player != null)
            this.player.OnDamaged -= OnPlayerDamaged;
    }

    private void OnPlayerDamaged(Entity attacker)
    {
        // 공격자가 유효한 Enemy가 아니면 종료
        if (attacker == null || !(attacker is Enemy enemy) || enemy.IsDead)
            return;

        // 플레이어에게 실제 HP 피해가 있었다면 종료 (버티지 못함)
        if (player.LastHpDamageTaken > 0)
            return;

        var debuff = enemy.StatusMgr.GetDebuffBaseForType(debuffToApply);
        // A debuff type with no base is skipped, but the icon effect still plays.
        if (debuff != null)
        {
            enemy.StatusMgr.AddBuff(debuff, debuffAmount, player);
        }

        PlayRelicIconEffect();
    }
}
