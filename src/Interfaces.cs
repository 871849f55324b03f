/*
 * Declares shared contracts for buffs, debuffs, damage modifiers, relic and mystery-event effects,
 * projectile behaviour, save storage and focusable UI, so callers can work through them without
 * knowing the concrete class. Most members are single methods or properties, and each interface is
 * implemented separately. There is no shared state, and no call order is required except where
 * noted below.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

// Shared interfaces.

public interface IAmplifyBuff
{
    float MultiplierValue { get; }
}

public interface IAttackModifier
{
    int ModifyAttack(int damage);
}

public interface IBuff : ICondition
{
    eBuffType buffType { get; }
}

public interface IDamageable
{
    void TakeDamage(float damage);
}

public interface IDebuff : ICondition
{
    eDebuffType debuffType { get; }
}

public interface IDynamicDescription
{
    string GetStaticDescription();
}

public interface IEffectHandler
{
}

public interface IEventCondition
{
    bool IsSatisfied(RelicManager relicMgr);
}

public interface IEventEffect
{
    /// <summary>
    /// Completion is reported through the callback rather than a return value, so an effect can
    /// finish later; the int? lets it pass a result index or no index.
    /// </summary>
    void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice);
    void InjectMysteryUI(MysteryEventUIManager uiManager);
}

public interface IFinalDamageReducer
{
    int ReduceFinalDamage(int damage);
}

public interface IFocusable
{
    bool IsDefaultFocus { get; }
    void OnFocusEnter();
    void OnFocusExit();
    void OnClick();
}

public interface IItemData
{
    int Id { get; }
    string Name { get; }
    string Description { get; }
    eObjectRarity Rarity { get; }
    Sprite Icon { get; }
}

public interface IItemEffect
{
}

public interface IModifyTakeDamage
{
    int ModifyTakeDamage(int damage);
}

public interface IMysteryRelicCounter
{
    int RelicID { get; set; }
    bool IsMysteryRelic { get; set; }
    void NotifyCountChanged();
}

public interface IOnProjectileHitScroll
{
    void OnProjectileHitScroll(Scroll scroll, DragProjectileSnapshot snapshot);
}

public interface IPassThroughPattern
{
    int PassThroughCount { get; set; }
}

public interface IPermanentDataEffect
{
    string GetUpdatedDescription(DeckData deckData);
}

/// <summary>
/// Called by RelicManager after each turn start; returning true unregisters the handler.
/// </summary>
public interface IPostTurnStartHandler
{
    bool OnPostTurnStart();
}

public interface IPreAttackModifier
{
    void ModifyAttack(AttackEffect attackEffect, ScrollSO scrollSO);
}

public interface IProjectileMovement
{
    void Move(float speed);
    void Reflect(Collision2D collision);
    void Turn();
}

public interface IReactiveBuff : IBuff
{
    void Subscribe(Entity owner);
}

public interface IRelicDisplayInfoProvider
{
    int CurrentCount { get; }
    event Action<int> onCountChanged;
}

public interface IRelicValueProvider
{
    object[] GetDynamicValues();
}

public interface ISaveStorage
{
    bool IsReady();
    /// <summary>
    /// Each storage call is a coroutine that reports through its done callback, with the bool
    /// giving success, so a caller must run or yield on it. IsReady lets a caller check the storage
    /// before it starts any of them.
    /// </summary>
    IEnumerator Save(string key, object data, JsonSerializerSettings settings = null, Action<bool> done = null);
    IEnumerator Load<T>(string key, Action<bool, T> done);
    IEnumerator Delete(string key, Action<bool> done = null);
}

public interface IScrollEffect
{
}

public interface IShootPattern
{
    /// <summary>
    /// Execute is a coroutine, so a pattern can spread its shots over several frames; shotCount
    /// defaults to a single shot.
    /// </summary>
    IEnumerator Execute(Player owner, AttackEffect effect, int damage, int shotCount = 1);
}
