using AYellowpaper.SerializedCollections;
using UnityEngine;

/// <summary>
/// Table of scroll looks by rarity, shared by every panel and spawner that draws a scroll.
/// </summary>
[CreateAssetMenu(fileName = "UIScrollVisual", menuName = "Scriptable Objects/UIScrollVisual")]
public class UIScrollVisual : ScriptableObject
{
    [SerializeField] private SerializedDictionary<eObjectRarity, ScrollVisualSO> visualSOs = new SerializedDictionary<eObjectRarity, ScrollVisualSO>();

    /// <summary>
    /// Null for a rarity with no entry; callers that take a null look skip the visuals.
    /// </summary>
    public ScrollVisualSO GetVisualSO(eObjectRarity rarity)
    {
        visualSOs.TryGetValue(rarity, out ScrollVisualSO visualSO);
        return visualSO;
    }
}
