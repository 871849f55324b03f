using System;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using I2.Loc;
using Lean.Pool;
using TMPro;
using UnityEngine;

/// <summary>
/// The shared description popup. It lists entries beside the hovered element, builds the keyword
/// entries for statuses, and stays shut while descriptions are hidden (during aiming). Closing it
/// turns its object off, so callers switch it on before opening.
/// </summary>
public class DescriptionManager : MonoBehaviour
{
    [SerializeField] private RectTransform popupRect;
    [SerializeField] private Transform itemParent;
    [SerializeField] private DescriptionItem itemPrefab;
    [SerializeField] private TMP_SpriteAsset keywordSpriteAsset;
    [SerializeField] private Vector3 popupOffset;
    [SerializeField] private SerializedDictionary<string, string> importanceColorHex = new SerializedDictionary<string, string>();

    private readonly List<DescriptionItem> items = new List<DescriptionItem>();
    private DescriptionHandler currentHandler;

    public bool HideDesc { get; private set; }

    public void SetHideDescription(bool hide)
    {
        HideDesc = hide;
        if (hide) ClosePopup();
    }

    public void OpenDescriptionPopup(DescriptionHandler handler, Transform target, List<Description> descList)
    {
        if (HideDesc) return;

        ClearItems();
        currentHandler = handler;
        foreach (var desc in descList)
        {
            var item = LeanPool.Spawn(itemPrefab, itemParent);
            // The sprite tag is built from spriteType, so entries without one get no sprite asset.
            item.SetDescriptionItem(desc, desc.spriteType != null ? keywordSpriteAsset : null);
            items.Add(item);
        }

        popupRect.position = target.position + popupOffset;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Explains the keywords (buffs, debuffs, fixed keywords) whose names appear in a card's text.
    /// Nothing opens when the text names none.
    /// </summary>
    public void OpenAdditionalDescriptionPopup(DescriptionHandler handler, Transform target, string text)
    {
        var descList = new List<Description>();
        foreach (var keywordType in new[] { typeof(eBuffType), typeof(eDebuffType), typeof(eKeyword) })
        {
            foreach (Enum keyword in Enum.GetValues(keywordType))
            {
                var desc = KeywordDescription(keyword);
                if (!string.IsNullOrEmpty(desc.descName) && text.Contains(desc.descName))
                    descList.Add(desc);
            }
        }

        if (descList.Count == 0)
        {
            ClosePopup();
            return;
        }
        OpenDescriptionPopup(handler, target, descList);
    }

    public void ClosePopup()
    {
        ClearItems();
        currentHandler = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// For a handler that is going away: the popup closes only if it was opened by that handler.
    /// </summary>
    public void DestroyCheck(DescriptionHandler handler)
    {
        if (currentHandler == handler) ClosePopup();
    }

    public Description BuffDescription(StatusBase status) => status == null ? null : KeywordDescription(status.BuffType, status.GetDisplayValue());

    public Description DebuffDescription(StatusBase status) => status == null ? null : KeywordDescription(status.DebuffType, status.GetDisplayValue());

    public Description DebuffDescription(eDebuffType type, int point) => KeywordDescription(type, point);

    public Description GetFixedKeywords(eKeyword keyword) => KeywordDescription(keyword);

    /// <summary>
    /// Wraps text in the highlight color kept for key, or returns it unchanged when key has none.
    /// </summary>
    public string ImportanceColor(string text, string key)
    {
        return importanceColorHex.TryGetValue(key, out string hex) ? $"<color=#{hex}>{text}</color>" : text;
    }

    /// <summary>
    /// Name from "PatternNameDesc/Keyword_" and text from "DescKeyword/Keyword_" plus the enum name;
    /// the text is formatted only when values are given.
    /// </summary>
    private Description KeywordDescription(Enum keyword, params object[] values)
    {
        string name = LocalizationManager.GetTranslation($"PatternNameDesc/Keyword_{keyword}");
        string desc = LocalizationManager.GetTranslation($"DescKeyword/Keyword_{keyword}");
        if (values.Length > 0) desc = string.Format(desc, values);
        return new Description(name, desc, keyword);
    }

    private void ClearItems()
    {
        foreach (var item in items)
        {
            LeanPool.Despawn(item.gameObject);
        }
        items.Clear();
    }
}
