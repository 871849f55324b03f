/*
 * Relic effect trading a debuff for power: Setup puts Disarray on the player, and the ApplyEffect
 * hook grants Strength.
 */
using UnityEngine;

public class AddDisarrayStrengEffect : BaseStartBattleEffect
{
    [SerializeField]
    private int disarrayTurn;
    [SerializeField]
    private int addStrength;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        // Disarray goes on through AddBuff with the debuff base, using disarrayTurn as the amount.
        player.StatusMgr.AddBuff(player.StatusMgr.GetDebuffBaseForType(eDebuffType.Disarray), disarrayTurn);
    }

    protected override void ApplyEffect()
    {
        player.StatusMgr.AddBuff(player.StatusMgr.GetBuffBaseForType(eBuffType.Strength), addStrength);
    }
}
