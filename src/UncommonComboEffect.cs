/*
 * Combo shield effect. Init stores the owner and scroll, sets value from the combo count,
 * subscribes ComputeValue to the owner's status changes and computes once. Execute unsubscribes
 * and adds value as shield.
 */
using System.Collections;
using UnityEngine;

public class UncommonComboEffect : BaseDeckEffect, IComboEffect
{
    /// <summary>
    /// Stays -1 until Init computes the first value.
    /// </summary>
    public int DisplayValue { get; set; } = -1;
    public int MinComboCount => 3;

    private Entity owner;
    private ScrollSO scrollSO;

    public event System.Action<int> OnChangedDisplayValue;

    public void Init(Entity entity, ScrollSO scrollSO, int comboCount)
    {
        owner = entity;
        this.scrollSO = scrollSO;

        // Combo 3 gives value 1, and combo 5 gives 3.
        value = comboCount - 2;

        // 상태 변화 감지 → 이벤트 발행
        entity.OnStatusChanged += ComputeValue;

        ComputeValue();
    }

    public void ComputeValue()
    {
        // DisplayValue holds the owner's ComputeShield result for value.
        var display = owner.ComputeShield(value);
        DisplayValue = display;

        OnChangedDisplayValue?.Invoke(DisplayValue);
    }

    public override IEnumerator Execute(Player player, ScrollSO scrollSO)
    {
        // Unsubscribing first stops later status changes from recomputing once the shield is
        // added.
        player.OnStatusChanged -= ComputeValue;
        player.AddShield(value);
        yield return null;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        enemy.OnStatusChanged -= ComputeValue;
        enemy.AddShield(value);
        yield return null;
    }
}
