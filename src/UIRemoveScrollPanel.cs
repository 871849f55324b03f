using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIRemoveScrollPanel : MonoBehaviour
{
    private List<UIDeckItemSlot> scrollSlotPool = new();
    private Action OnScrollRemovedCallback;
    [SerializeField] private UIScrollVisual scrollVisual;
    [SerializeField] private GameObject removeScrollPanel;
    [SerializeField] private GameObject deckItemPrefab;
    [SerializeField] private Transform deckItemParent;

    [SerializeField] private Button confirmRemoveBtn;
    public Button cancelBtn;
    [SerializeField] private ToggleGroup toggleGroup;
    [SerializeField] private Transform selectedItemParent;
    [SerializeField] private ParticleSystem removeEffectParticle;
    private void Start()
    {
        InitPreCreatedSlots();
    }
    /// <summary>
    /// 초기에 생성된 스크롤 슬롯 오브젝트들을 풀에 등록하고 비활성화 처리합니다.
    /// 
    /// deckItemParent 하위에 미리 배치된 스크롤 슬롯들을 순회하며,
    /// 각각의 UIDeckItemSlot 컴포넌트를 획득하고 풀(scrollSlotPool)에 추가합니다.
    /// 또한 각 슬롯의 Toggle 그룹을 공통으로 설정합니다.
    /// 
    /// 이 작업은 시작 시 1회 수행되며,
    /// 동적 생성된 슬롯 외 정적 슬롯도 풀에 포함시킵니다.
    /// </summary>
    private void InitPreCreatedSlots()
    {
        foreach (Transform child in deckItemParent)
        {
            var slot = child.GetComponent<UIDeckItemSlot>();
            // Children without UIDeckItemSlot are ignored and stay in their current active state.
            if (slot == null) continue;

            slot.Toggle.group = toggleGroup;
            slot.gameObject.SetActive(false); // 기본 비활성화
            scrollSlotPool.Add(slot);
        }
    }
    
    /// <summary>
    /// 스크롤 제거 대상 목록(UI)을 표시하고 사용자 선택을 기다립니다.
    /// 
    /// 현재 덱에서 제거 가능한 스크롤만 추출하여,
    /// 기존 UI 슬롯을 재사용하거나 부족한 경우 새로 생성하여
    /// 리스트에 표시합니다.
    /// 
    /// 각 슬롯은 DeckData와 ScrollVisualSO를 바탕으로 초기화되며,
    /// 라디오 버튼 형식의 토글로 선택할 수 있도록 구성됩니다.
    /// 
    /// 삭제 버튼 클릭 시 confirmRemoveBtn과 연결되어 실제 삭제가 발생합니다.
    /// </summary>
    public void OpenRemoveScrollPanel(Action onRemoved)
    {
        OnScrollRemovedCallback = onRemoved;

        // Listeners are reset on every open so repeated opens never stack duplicate
        // RemoveSelectedScroll handlers.
        confirmRemoveBtn.onClick.RemoveAllListeners();
        confirmRemoveBtn.onClick.AddListener(RemoveSelectedScroll);

        removeScrollPanel.SetActive(true);

        var removableScrolls = GameDataManager.instance.PlayerDeck.GetRemovableScrollDecks();
        int needed = removableScrolls.Count;

        // 1. 기존 슬롯을 전부 숨김
        foreach (var slot in scrollSlotPool)
        {
            slot.gameObject.SetActive(false);
        }

        // 2. 필요한 수만큼 슬롯 확보 (부족하면 생성)
        while (scrollSlotPool.Count < needed)
        {
            CreateAndStoreSlot();
        }

        // 3. 필요한 만큼 슬롯 세팅
        for (int i = 0; i < needed; i++)
        {
            var slot = scrollSlotPool[i];
            var deck = removableScrolls[i];
            var visual = scrollVisual.GetVisualSO(deck.SO.Rarity);

            slot.Setup(deck, visual, DeckListMode.Remove);
            // Reassigned each time because slots made by CreateAndStoreSlot are never given the
            // group on creation.
            slot.Toggle.group = toggleGroup;

            // Needed because a slot animated on removal was moved under selectedItemParent;
            // this returns it to the list.
            slot.transform.SetParent(deckItemParent);
            slot.transform.DOKill();
            slot.transform.localScale = Vector3.one;
            var slotCg = slot.GetComponent<CanvasGroup>();
            if (slotCg != null)
            {
                slotCg.DOKill();
                slotCg.alpha = 1f;
            }
            slot.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// 신규 스크롤 슬롯 UI를 생성하고 풀(scrollSlotPool)에 추가합니다.
    /// 
    /// deckItemPrefab을 인스턴스화하여 씬에 생성하며,
    /// UIDeckItemSlot 컴포넌트를 추출해 풀에 등록합니다.
    /// 생성된 후 비활성화 상태로 유지되며, 요청 시 슬롯 재할당에 사용됩니다.
    /// 
    /// 슬롯이 부족할 때 동적으로 호출되는 함수입니다.
    /// </summary>
    private void CreateAndStoreSlot()
    {
        var go = Instantiate(deckItemPrefab, deckItemParent, false);
        var slot = go.GetComponent<UIDeckItemSlot>();
        slot.gameObject.SetActive(false);
        scrollSlotPool.Add(slot);
    }
    /// <summary>
    /// 현재 선택된 스크롤 슬롯을 삭제 처리합니다.
    /// 
    /// toggleGroup 내에서 선택된 Toggle을 찾아 해당 슬롯의 DeckData를 조회하고
    /// SingletonPass<GameDataManager>.instance.RemoveDeck()을 통해 덱에서 제거합니다.
    /// 이후 등록된 콜백을 호출하고 삭제 연출을 재생합니다.
    /// </summary>
    public void RemoveSelectedScroll()
    {
        // With a ToggleGroup only one toggle is on, so the first matching slot ends the loop.
        foreach (var toggle in toggleGroup.ActiveToggles())
        {
            if (toggle.isOn)
            {
                var slot = toggle.GetComponent<UIDeckItemSlot>();
                if (slot != null)
                {
                    var deck = slot.GetDeckData();
                    GameDataManager.instance.RemoveDeck(deck);
                    OnScrollRemovedCallback?.Invoke();
                    // Cleared so a second confirm press before reopening cannot notify the caller
                    // twice.
                    OnScrollRemovedCallback = null;
                    // The scroll is already removed and the callback consumed before this runs; it
                    // only needs the toggle, which is still on, to find the slot to animate.
                    RemoveSelectedScrollWithAnimation();
                    return;
                }
            }
        }
    }

    public void RemoveSelectedScrollWithAnimation()
    {
        var selectedToggle = toggleGroup.ActiveToggles().FirstOrDefault(t => t.isOn);
        if (selectedToggle == null)
            return;

        var slot = selectedToggle.GetComponent<UIDeckItemSlot>();
        if (slot == null)
            return;

        var deckData = slot.GetDeckData();

        // 상위 컨테이너로 이동 (selectedItemParent는 인스펙터에서 연결 필요)
        slot.transform.SetParent(selectedItemParent);
        slot.transform.SetAsLastSibling();
        slot.transform.localPosition = Vector3.zero;
        // Resets scale in case a previous removal left this pooled slot shrunk to zero height.
        slot.transform.localScale = Vector3.one; 
        //select 이펙트 비활성화
        slot.selectedOutlineImage.gameObject.SetActive(false);
        //디졸브 이펙트 재생
        slot.GetComponent<UIDissolveEffect>().PlayDissolve(1f, null);

        // 페이드아웃 + 스케일 다운
        var cg = slot.GetComponent<CanvasGroup>();
        // A CanvasGroup is added on demand so the fade works on prefabs that lack one.
        if (cg == null)
            cg = slot.gameObject.AddComponent<CanvasGroup>();

        var seq = DOTween.Sequence();
        seq.Append(slot.transform.DOScaleY(0f, 2f).SetEase(Ease.InBack));
        seq.Join(cg.DOFade(0f, 2f));
        seq.OnComplete(() =>
        {
            // 파티클 재생
            removeEffectParticle.Play();
            
        });

        // UI 패널 닫기
        removeScrollPanel.SetActive(false);
    }

    public void ActiveRemoveScroll()
    {
        removeScrollPanel.SetActive(true);
    }
    
}
