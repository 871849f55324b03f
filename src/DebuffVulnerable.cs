using System;
using UnityEngine;

/// <summary>
/// 취약: 받는 damage에 배율을 적용. 유물에 의해 수치 변화.
/// </summary>
public class DebuffVulnerable : StatusBase
{
    private float defaultRatio = 1.5f;
    private float weakenedRatio = 1.25f;

    private float ratio;
    private Player playerOwner;

    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner, extraData);

        // 유물 상태에 맞춰 초기 배율 결정
        ratio = defaultRatio;
        Player player = owner as Player;
        // The relic is checked on the afflicted player, not on the attacker.
        if (player != null && player.RelicMgr.HasRelic<WeakenVulnerableEffect>())
        {
            ratio = weakenedRatio;
        }
    }

    public float GetRatio()
    {
        return ratio;
    }

    public override int ModifyTakeDamage(int damage, Entity attacker = null)
    {
        // For example 5 damage × 1.5 = 7.5 gives 8; with the relic, 5 × 1.25 = 6.25 gives 6.
        return (int)Math.Round(damage * ratio, MidpointRounding.AwayFromZero);
    }
}
