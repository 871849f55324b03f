/*
 * At the start of each owner turn, adds counterattackAmount to the owner's existing Counter
 * status, but only if the owner has shield points. OnInitApply picks the Player or Enemy overload
 * to subscribe to OnPreTurnStart. The Counter increase is queued through AddStatusNextFrame rather
 * than applied at once.
 */
using UnityEngine;

public class BuffCounterGainOnShield : StatusBase
{
    /// <summary>
    /// The default 7 is replaced by baseValue in OnInitApply.
    /// </summary>
    private int counterattackAmount = 7; // 추가할 반격 수치

    protected override void SubscribeToPlayerEvents(Player player)
    {
        player.OnPreTurnStart += CheckConditionAndApplyEffect;
    }

    protected override void UnsubscribeFromPlayerEvents(Player player)
    {
        player.OnPreTurnStart -= CheckConditionAndApplyEffect;
    }
    
    protected override void SubscribeToPlayerEvents(Enemy enemy)
    {
        enemy.OnPreTurnStart += CheckConditionAndApplyEffect;
    }

    protected override void UnsubscribeFromPlayerEvents(Enemy enemy)
    {
        enemy.OnPreTurnStart -= CheckConditionAndApplyEffect;
    }
    
    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner);
        counterattackAmount = baseValue;

        Player player = owner as Player;
        if (player != null)
        {
            SubscribeToPlayerEvents(player);
        }
        else
        {
            Enemy enemy = owner as Enemy;
            if (enemy != null)
            {
                SubscribeToPlayerEvents(enemy);
            }
        }
    }


    private void CheckConditionAndApplyEffect()
    {
        if (owner != null && owner.ShieldPoint > 0)
        {
            // 기존에 Counter 버프가 있는지 확인
            StatusBase existingCounter = owner.StatusMgr.GetBuffBaseForType(eBuffType.Counter);
            // With no Counter status already present, nothing is granted, even if the owner has
            // shield.
            if (existingCounter != null)
            {
                owner.AddStatusNextFrame(existingCounter, counterattackAmount);
            }
        }
    }
}
