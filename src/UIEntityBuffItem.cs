using System;
using DG.Tweening;
using Lean.Pool;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled icon for a buff, debuff or enemy intent: its icon, a number and the title and text that
/// the owner's description popup lists.
/// </summary>
public class UIEntityBuffItem : MonoBehaviour
{
    [SerializeField] private Image iconImg;
    [SerializeField] private TextMeshProUGUI valueTxt;
    [SerializeField] private Color raisedValueColor = Color.red;
    [SerializeField] private Color loweredValueColor = Color.green;

    private int value;

    public BuffIcon BuffIcon { get; private set; }
    public DescInfo DescInfo { get; private set; }

    public int GetValue() => value;

    /// <summary>
    /// With showZero false a value of 0 shows no number.
    /// </summary>
    public void ShowBuffItem(int value, BuffIcon icon, bool showZero = true)
    {
        this.value = value;
        ShowBuffItem(value == 0 && !showZero ? "" : value.ToString(), icon);
    }

    public void ShowBuffItem(string text, BuffIcon icon)
    {
        BuffIcon = icon;
        if (icon != null) iconImg.sprite = icon.colorIcon;
        valueTxt.color = Color.white;
        valueTxt.text = text;
        SetTextVisibility(true);

        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// A changed stack: the new number with a small bounce.
    /// </summary>
    public void UseBuffItem(int value)
    {
        SetBuffValueText(value);
        transform.DOKill();
        transform.localScale = Vector3.one * 1.3f;
        transform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
    }

    public void SetBuffValueText(int value)
    {
        this.value = value;
        valueTxt.text = value.ToString();
    }

    /// <summary>
    /// Shows the value after modifiers, colored when it differs from the base value.
    /// </summary>
    public void SetValueText(int computedValue, int baseValue)
    {
        SetBuffValueText(computedValue);
        valueTxt.color = computedValue > baseValue ? raisedValueColor
            : computedValue < baseValue ? loweredValueColor : Color.white;
    }

    public void SetTextVisibility(bool visible)
    {
        valueTxt.gameObject.SetActive(visible);
    }

    public void SetDescInfo(DescInfo descInfo)
    {
        DescInfo = descInfo;
    }

    public void SetDescInfo(string title, string description, Enum type)
    {
        DescInfo = new DescInfo { Title = title, Description = description, Type = type };
    }

    /// <summary>
    /// Shrinks away and returns to the pool.
    /// </summary>
    public void HideBuffItem()
    {
        transform.DOKill();
        transform.DOScale(0f, 0.2f).SetEase(Ease.InBack).OnComplete(() => LeanPool.Despawn(gameObject));
    }

    /// <summary>
    /// Hides an intent icon once its action has run and moves it behind the others, so the next
    /// pending icon becomes the first child of the pattern parent.
    /// </summary>
    public void HidePatternItem()
    {
        transform.DOKill();
        transform.SetAsLastSibling();
        gameObject.SetActive(false);
    }
}
