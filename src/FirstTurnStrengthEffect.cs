/*
 * At battle start, raises the player's power by strengthAmount and applies a StrengthDown debuff
 * with the same number of stacks.
 */
using UnityEngine;

public class FirstTurnStrengthEffect : BaseStartBattleEffect
{
    [SerializeField] private int strengthAmount;

    protected override void ApplyEffect()
    {
        player.AddPower(strengthAmount);
        var debuff = player.StatusMgr.GetDebuffBaseForType(eDebuffType.StrengthDown);
        player.StatusMgr.AddBuff(debuff, strengthAmount, null);

        PlayRelicIconEffect();
    }
}
