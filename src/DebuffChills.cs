/*
 * Scales the damage its owner deals by ratio, which is 0.8 by default. When a player applies it to
 * an enemy, that player's EnhanceDebuffEffect relic replaces the ratio if the relic targets this
 * debuff type. SetReducedRatio overwrites the ratio directly.
 */
using UnityEngine;
using System;

///<summary>
///한기(오한): 주는 피해 20% 감소.
///</summary>
public class DebuffChills : StatusBase
{
    private float ratio = 0.8f;  // 80% 적용

    public float GetRatio()
    {
        return ratio;
    }

    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner, extraData);

        // extraData is read as the applying entity. If it is null, not an Entity, or the owner
        // itself, the default ratio stays.
        Entity attacker = extraData as Entity;
        if (attacker == null || attacker == owner)
            return;

        Player player = attacker as Player;
        if (player != null && (owner as Enemy) != null)
        {
            EnhanceDebuffEffect enhanceDebuffRelic = player.RelicMgr.GetRelic<EnhanceDebuffEffect>();
            if (enhanceDebuffRelic != null && enhanceDebuffRelic.DebuffToEnhance == DebuffType)
            {
                ratio = enhanceDebuffRelic.NewRatio;
            }
        }
    }

    /// <summary>
    /// 디버프 중첩 적용 등으로 비율을 직접 줄이고 싶을 때 사용.
    /// </summary>
    public void SetReducedRatio(float reducedRatio)
    {
        ratio = reducedRatio;
    }

    public override int ModifyDamage(int damage, Entity target = null)
    {
        // Halves round away from zero, so 7 × 0.8 = 5.6 becomes 6.
        return (int)Math.Round(damage * ratio, MidpointRounding.AwayFromZero);
    }
}
