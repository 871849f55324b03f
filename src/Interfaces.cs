using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

// The game's interfaces, with the members their callers use and their implementers share.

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
    void Handle(Player user, Entity target, ScrollSO scrollSO);
}

public interface IEventCondition
{
    bool IsSatisfied(RelicManager relicMgr);
}

public interface IEventEffect
{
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
    void SetClickAction(Action action);
    RectTransform GetRectTransform();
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
    bool AutoShowIcon { get; }
    IEnumerator ExecuteEffect(Player user, ScrollSO scrollSO);
    bool CompleteEffect();
    void GetPlayerData();
    void GetTargetData();
    BattleSystem GetBattleSystem(Player user);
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
    int GetPassThroughCount(Entity entity);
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
    IEnumerator Save(string key, object data, JsonSerializerSettings settings = null, Action<bool> done = null);
    IEnumerator Load<T>(string key, Action<bool, T> done);
    IEnumerator Delete(string key, Action<bool> done = null);
}

public interface IScrollEffect
{
    int Value { get; }
    EffectSet EffectSet { get; }
    string Description { get; }
    string GetDescription(Player user, ScrollSO scrollSO);
    IEnumerator Execute(Player player, ScrollSO scrollSO);
    IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f);
    void OnCollected(Player player, Scroll scroll);
    void OnRemoved(Player player, ScrollSO scrollSO);
}

public interface IShootPattern
{
    IEnumerator Execute(Player owner, AttackEffect effect, int damage, int shotCount = 1);
}
