/*
 * One-turn counterattack buff for a player. Applying it adds Data.Value, or baseValue when Data is
 * null, to the counter damage. Subscribe hooks the owner's OnDamaged event; when that event
 * reports an entity other than the owner, a coroutine hits the owner's LastAttacker for the whole
 * total. The next OnTurnStart spends the single turn and unhooks the handler.
 */
using DG.Tweening;
using Lean.Pool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CounterBuff : IReactiveBuff
{
    public readonly CounterAttackEffect Data;
    private int totalDamage;
    private bool isSubscribed;
    private System.Action<Entity, int> onDamagedHandler;
    private Entity owner;
    private bool isCounterDone = false;
    private float delay = 0.2f;
    private int remainingTurns = 1;
    public CounterBuff()
    {
        Data = null;
    }

    public CounterBuff(CounterAttackEffect data)
    {
        Data = data;
    }

    public bool IsExpired => remainingTurns <= 0;
    public bool IsStackable => false;
    public int MaxStacks => 1;
    public int DisplayValue => totalDamage;
    public eBuffType buffType => eBuffType.Counter;
    public bool IsCounterDone => isCounterDone;
    public int baseValue => totalDamage;

    public void OnApply(int baseValue, Entity owner)
    {
        // Example: with no Data, applying 4 and then 3 leaves 7 damage to deal.
        int value = Data?.Value ?? baseValue;
        totalDamage += value;
        isCounterDone = false;
    }

    public void Merge(IBuff newBuff) { }

    public void Reset() { }

    public void OnTurnStart() 
    {
        remainingTurns--;
        Unsubscribe();
    }

    public int ModifyDamage(int incoming) => incoming;

    public void Subscribe(Entity owner)
    {
        // The flag stops a second Subscribe from adding the handler twice; a non-player owner is
        // stored but not hooked.
        if (isSubscribed) return;
        
        this.owner = owner;
        if (owner is Player ownerPlayer)
        {
            ownerPlayer.OnDamaged += HandleOnDamaged;
            isSubscribed = true;
        }
    }

    public void Unsubscribe()
    {
        if (!isSubscribed) return;

        if (owner is Player ownerPlayer)
        {
            ownerPlayer.OnDamaged -= HandleOnDamaged;
        }
        isSubscribed = false;
    }

    public void HandleOnDamaged(Entity damagedEntity)
    {
        if (damagedEntity == owner) return;

        Entity attacker = owner.LastAttacker;
        // The counter is skipped when there is no last attacker, when it is dead, or when it is
        // the owner itself.
        if(attacker != null && attacker.IsDead == false && attacker != owner)
        {
            if(owner is Player player)
            {
                // The coroutine is started on the player because the buff is not a MonoBehaviour
                // and cannot run coroutines itself.
                player.StartCoroutine(DelayedCounterDamage(attacker));
            }
        }
    }

    private IEnumerator DelayedCounterDamage(Entity attacker)
    {
        var buffOwner = owner as Player;
        if(buffOwner == null) yield break;
        // Order: a 0.2 s pause, the counter animation, one frame, another 0.2 s pause, then the
        // damage and EffectExecuted.
        yield return new WaitForSeconds(delay);
        buffOwner.Graphics.OnCounterAttack();
        yield return null;
        yield return new WaitForSeconds(delay);
        attacker.DebuffTakeDamage(totalDamage);
        isCounterDone = true;
        buffOwner.EffectExecuted();
    }

    public int ModifyTakeDamage(int damage) => damage;
}
