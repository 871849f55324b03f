/*
 * Relic effect with a cost: its ApplyEffect hook grants the player one stack of
 * GuaranteedCritical, while every attack the player makes, reported through OnAttackEntityHandler,
 * costs selfDamageAmount HP via SelfConsumeHP. Setup subscribes to the attack event and Cleanup
 * unsubscribes.
 */
using UnityEngine;

public class DoubleEdgedBladeEffect : BaseStartBattleEffect
{
    [SerializeField] 
    private int selfDamageAmount;

    protected override void ApplyEffect()
    {
        var statusBase = player.StatusMgr.GetBuffBaseForType(eBuffType.GuaranteedCritical);
        if (statusBase != null)
        {
            player.StatusMgr.AddBuff(statusBase, 1, player);

            PlayRelicIconEffect();
        }
    }

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        if (player != null)
        {
            player.OnAttackEntityHandler += OnPlayerAttack;
        }
    }

    public override void Cleanup()
    {
        base.Cleanup();
        if(player != null)
        {
            player.OnAttackEntityHandler -= OnPlayerAttack;
        }
    }

    private void OnPlayerAttack()
    {
        // A dead player pays no further HP and shows no icon effect.
        if (player != null && !player.IsDead)
        {
            player.SelfConsumeHP(selfDamageAmount);
            PlayRelicIconEffect();
        }
    }
}
