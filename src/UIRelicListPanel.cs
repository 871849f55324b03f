/*
 * Shows the player's relics in a scrolling list each time the panel is enabled. On Awake, items
 * already under relicItemParent are collected as a reusable pool. OpenPanel reads relics from
 * RelicManager, and ShowRelics activates one pooled item per relic, creating more only when the
 * pool is too small. Enabling also raises the panel-opened event, scrolls to the top and slides
 * the panel in, and disabling raises the closed event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIRelicListPanel : MonoBehaviour
{
    [SerializeField] private RelicManager relicManager;
    [SerializeField] private GameObject relicItemPrefab;
    [SerializeField] private Transform relicItemParent;
    [SerializeField] private ScrollRect scrollRect;

    [Header("패널 효과")]
    [SerializeField] private RectTransform panelRect;
    [SerializeField] private CanvasGroup canvasGroup;
    private float animDuration = 0.5f;
    private float offsetY = 300f;

    private List<GameObject> relicItemPool = new List<GameObject>();

    void Awake()
    {
        InitPreCreatedItems();
    }

    void OnEnable()
    {
        UIPanelEventsController.RaisePanelOpened();

        OpenPanel();
        ResetScroll();
        PlayShowAnimation();
    }

    private void OnDisable()
    {
        UIPanelEventsController.RaisePanelClosed();
    }

    private void PlayShowAnimation()
    {
        // The panel starts 300 units below its current y with alpha 0, then moves back up with
        // OutBack while fading in, both over 0.5 seconds.
        float startY = panelRect.anchoredPosition.y;
        panelRect.anchoredPosition = new Vector2(panelRect.anchoredPosition.x, startY - offsetY);
        canvasGroup.alpha = 0;

        Sequence seq = DOTween.Sequence();
        seq.Append(panelRect
            .DOAnchorPosY(startY, animDuration)
            .SetEase(Ease.OutBack));
        seq.Join(canvasGroup
            .DOFade(1, animDuration)
            .SetEase(Ease.Linear));
    }

    private void InitPreCreatedItems()
    {
        // Pre-placed children become hidden pool entries, so they are reused before any new prefab
        // is created.
        foreach (Transform child in relicItemParent)
        {
            child.gameObject.SetActive(false);
            relicItemPool.Add(child.gameObject);
        }
    }

    public void OpenPanel()
    {
        if (relicManager == null)
            return;

        List<RelicSO> sortedRelics = relicManager.GetAllRuntimeRelics()
            .Select(runtimeRelic => runtimeRelic.RelicSO)
            .ToList();

        ShowRelics(sortedRelics);

        AudioController.PlaySound(AudioController.Sounds.deckBag);
    }

    private void ShowRelics(List<RelicSO> relicList)
    {
        // 현재 모든 아이템 비활성화
        foreach (var item in relicItemPool)
            item.SetActive(false);

        // 필요하다면 부족한 만큼만 추가 생성
        while (relicItemPool.Count < relicList.Count)
        {
            var newItem = Instantiate(relicItemPrefab, relicItemParent);
            newItem.SetActive(false);
            relicItemPool.Add(newItem);
        }

        // UI 반영
        for (int i = 0; i < relicList.Count; i++)
        {
            // Items past relicList.Count stay inactive. The pool only hides extras and never
            // shrinks.
            var item = relicItemPool[i];
            item.SetActive(true);
            item.GetComponent<UIRelicItemSlot>().SetOwnedRelic(relicList[i]);
        }
    }

    public void ClosePanel()
    {
    }

    private void ResetScroll()
    {
        if (scrollRect == null)
            return;

        // The rebuild gives the content its final size before scrolling; a normalized position of
        // 1 is the top.
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);

        scrollRect.verticalNormalizedPosition = 1f;
    }
}
