using System.Collections.Generic;
using DG.Tweening;
using Lean.Pool;
using UnityEngine;

/// <summary>
/// Slot in the collected-deck row: the orb that flies in from the pickup point, with the scroll's
/// description on hover. Combo scrolls carry their combo effect.
/// </summary>
public class UIPlayerDeckItem : MonoBehaviour
{
    [SerializeField] private OrbLayoutElement orb;
    [SerializeField] private DescriptionHandler descHandler;
    [SerializeField] private float useDuration = 0.3f;

    private List<Description> descList;

    public Transform Orb => orb.transform;
    public bool IsComboOrb { get; private set; }

    public void SetPlayerDeck(DeckData deckData, ScrollVisualSO visualData, List<Description> desc = null, IComboEffect comboEffect = null)
    {
        descList = desc;
        IsComboOrb = comboEffect != null;

        orb.transform.DOKill();
        orb.transform.localScale = Vector3.one;
        orb.SetOrb(deckData, visualData);

        if (descHandler != null)
            descHandler.SetDescAction(OpenDescription);
    }

    /// <summary>
    /// The scroll has been played: the orb shrinks away and the slot returns to the pool.
    /// </summary>
    public void UsePlayerDeck()
    {
        orb.transform.DOKill();
        orb.transform.DOScale(0f, useDuration).SetEase(Ease.InBack);
        DeSpawn(useDuration);
    }

    public void DeSpawn(float delay)
    {
        LeanPool.Despawn(gameObject, delay);
    }

    private void OpenDescription()
    {
        if (descList == null || descList.Count == 0)
            return;

        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenDescriptionPopup(descHandler, transform, descList);
    }
}
