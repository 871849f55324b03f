/*
 * Forces the owner's next hit to be critical whenever the owner deals damage to another entity.
 * TurnDown and ShowIconOnly both read IsEffectivelyPermanent. While that property is true, the
 * buff never counts down and shows only its icon. It is true when a relic made it permanent at
 * application, or while a player with the low-health relic is at a quarter of max HP or less.
 */
using UnityEngine;

public class BuffGuaranteedCritical : StatusBase
{
    private bool isPermanentFromRelic;
    
    private bool IsEffectivelyPermanent
    {
        get
        {
            if (isPermanentFromRelic)
            {
                return true;
            }
            
            Player playerOwner = owner as Player;
            if (playerOwner != null && playerOwner.RelicMgr.HasRelic<CriticalOnLowHealthEffect>())
            {
                float healthRatio = (float)playerOwner.CurrentHp / (float)playerOwner.MaxHp;
                // This is rechecked on every read, so healing can end the permanence. For example,
                // 25 of 100 HP gives 0.25 and counts, while 26 does not.
                if (healthRatio <= 0.25f)
                {
                    return true;
                }
            }
            
            return false;
        }
    }
    
    public override bool ShowIconOnly => IsEffectivelyPermanent || base.ShowIconOnly;
    
    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner, extraData);

        Player player = owner as Player;
        if (player != null && player.RelicMgr.HasRelic<DoubleEdgedBladeEffect>())
        {
            // Nothing shown clears this flag after it is set here.
            isPermanentFromRelic = true;
        }
    }

    public override bool TurnDown()
    {
        if (IsEffectivelyPermanent)
        {
            return false;
        }

        return base.TurnDown();
    }
    
    public override int ModifyDamage(int damage, Entity target)
    {
        // 타격하는 상대방이 존재하고 소유자 본인이 아니라면
        if (target != null && target != owner)
        {
            owner.ForceNextCritical();

            PlayEffect();
        }

        return damage;
    }
}
