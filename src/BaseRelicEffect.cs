using System;
using UnityEngine;

/// <summary>
/// Base of every relic effect. Setup hands it the player, the relic's sprite and the visual util that
/// flashes the relic's icon; subclasses hook their own events in Setup and release them in Cleanup.
/// </summary>
[Serializable]
public abstract class BaseRelicEffect : RelicEffect
{
    protected Player player;
    protected Sprite relicSprite;
    protected UIRelicEffectVisualUtil visualUtil;

    private RelicItem linkedItem;
    private bool isAvailable = true;

    public event Action<int> onDisplayCountChanged;

    public virtual RelicEffectTrigger TriggerType => default;
    public virtual RelicEffectUsageScope UsageScope => RelicEffectUsageScope.Battle;

    /// <summary>
    /// The number shown on the relic's icon; only effects that override it show a counter.
    /// </summary>
    public virtual int DisplayCount => 0;
    public bool ShowCounterText => GetType().GetProperty(nameof(DisplayCount)).DeclaringType != typeof(BaseRelicEffect);

    public bool IsAvailable => isAvailable;

    public override BaseRelicEffect Clone()
    {
        return (BaseRelicEffect)MemberwiseClone();
    }

    /// <summary>
    /// The player is null when the relic is set up in the shop.
    /// </summary>
    public virtual void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        this.player = player;
        relicSprite = sprite;
        this.visualUtil = visualUtil;
    }

    public virtual void Cleanup()
    {
    }

    public virtual void Trigger(RelicEffectTrigger trigger, Entity target)
    {
    }

    public virtual void Trigger(RelicEffectTrigger trigger, Enemy enemy, EnemySO enemySO)
    {
    }

    public Player GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// An unavailable relic is shown greyed out on its linked icon.
    /// </summary>
    public void SetAvailable(bool available)
    {
        isAvailable = available;
        if (linkedItem != null)
            linkedItem.SetEnabled(available);
    }

    public void NotifyCountChanged()
    {
        onDisplayCountChanged?.Invoke(DisplayCount);
    }

    /// <summary>
    /// Links the icon that shows this relic. Effects with their own counter event drive its text.
    /// </summary>
    public virtual void LinkUI(RelicItem item)
    {
        linkedItem = item;
        if (this is IRelicDisplayInfoProvider provider)
        {
            provider.onCountChanged += item.UpdateCountText;
            item.UpdateCountText(provider.CurrentCount);
        }
    }

    /// <summary>
    /// Flashes the relic's icon and plays its pooled effect there. Without a linked icon nothing
    /// plays.
    /// </summary>
    public void PlayRelicIconEffect()
    {
        if (linkedItem == null)
            return;

        RectTransform anchor = linkedItem.GetEffectAnchor();
        if (visualUtil != null)
            visualUtil.PlayRelicEffect(relicSprite, anchor);

        if (SingletonPass<EffectPoolManager>.instance != null)
            SingletonPass<EffectPoolManager>.instance.PlayEffectForRelic(this, anchor.position);
    }
}
