using UnityEngine;

/// <summary>
/// Applies its effect while the player's HP ratio is at or below the threshold and removes it when
/// HP rises above it again. The check runs at Setup and after every HP loss or heal.
/// </summary>
public abstract class BaseDynamicEffectOnLowHealth : BaseRelicEffect
{
    [SerializeField, Range(0f, 1f)] private float healthThreshold = 0.25f;
    private bool isApplied;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        isApplied = false;
        if (player == null)
            return;

        player.OnHpDamagedHandler += OnHpDamaged;
        player.OnHeal += OnHealed;
        CheckHealth();
    }

    public override void Cleanup()
    {
        if (player == null)
            return;

        player.OnHpDamagedHandler -= OnHpDamaged;
        player.OnHeal -= OnHealed;
    }

    private void OnHpDamaged(int damage) => CheckHealth();

    private void OnHealed(Entity target) => CheckHealth();

    private void CheckHealth()
    {
        bool isLow = (float)player.CurrentHp / player.MaxHp <= healthThreshold;
        if (isLow == isApplied)
            return;

        isApplied = isLow;
        if (isLow)
        {
            ApplyEffect();
            PlayRelicIconEffect();
        }
        else
        {
            RemoveEffect();
        }
    }

    protected abstract void ApplyEffect();

    protected abstract void RemoveEffect();
}
