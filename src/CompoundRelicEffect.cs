using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One relic made of several effects; each call is passed on to every sub-effect in order.
/// </summary>
public class CompoundRelicEffect : BaseRelicEffect
{
    [SerializeReference] public List<BaseRelicEffect> subEffects = new List<BaseRelicEffect>();

    public override BaseRelicEffect Clone()
    {
        var clone = (CompoundRelicEffect)base.Clone();
        clone.subEffects = subEffects.ConvertAll(effect => effect.Clone());
        return clone;
    }

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        foreach (var effect in subEffects)
            effect.Setup(player, sprite, visualUtil);
    }

    public override void Cleanup()
    {
        foreach (var effect in subEffects)
            effect.Cleanup();
    }

    public override void LinkUI(RelicItem item)
    {
        base.LinkUI(item);
        foreach (var effect in subEffects)
            effect.LinkUI(item);
    }

    public override void Trigger(RelicEffectTrigger trigger, Entity target)
    {
        foreach (var effect in subEffects)
            effect.Trigger(trigger, target);
    }

    public override void Trigger(RelicEffectTrigger trigger, Enemy enemy, EnemySO enemySO)
    {
        foreach (var effect in subEffects)
            effect.Trigger(trigger, enemy, enemySO);
    }
}
