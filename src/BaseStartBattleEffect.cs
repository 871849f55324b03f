using UnityEngine;

/// <summary>
/// An effect applied once when the battle starts: registered as a post-turn-start handler, it runs
/// ApplyEffect on the first turn start and then asks to be removed.
/// </summary>
public abstract class BaseStartBattleEffect : BaseRelicEffect, IPostTurnStartHandler
{
    [SerializeField] private eEffectAnchorType effectAnchorType;

    public eEffectAnchorType EffectAnchorType => effectAnchorType;

    /// <summary>
    /// Whether the relic's icon is shown among the start-of-battle effects.
    /// </summary>
    public virtual bool CanTrigger => true;

    public bool OnPostTurnStart()
    {
        ApplyEffect();
        return true;
    }

    protected abstract void ApplyEffect();
}
