/*
 * Builds the three save-slot cards on the title screen and fills each one from GameDataManager's
 * save and stage-progress dictionaries. Start generates the cards first and then loads data into
 * them by index. It also holds the sprite arrays the cards read by mark level or character number.
 * Cards register back through RegisterButton, which gives each one the action that opens the
 * character panel. RefreshFocus is what TitleManager calls when this panel opens or returns to the
 * top.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotPanelManager : MonoBehaviour
{
    [Header("슬롯 아이템 버튼들")]
    [SerializeField] private List<SlotItemBtn> slotButtons = new List<SlotItemBtn>();

    [Header("슬롯 문양")]
    [SerializeField] private Sprite[] slotProgressSprite;
    [SerializeField] private Sprite[] slotProgressHoverSprite;
    [SerializeField] private Sprite[] slotProgressFillSprite;
    [SerializeField] private Sprite[] slotProgressFillHoverSprite;

    [Header("무기 아이콘")]
    [SerializeField] private Sprite[] slotWeaponSprite;

    [Header("캐릭터 아이콘")]
    [SerializeField] private Sprite[] slotCharacterSprite;

    private List<SlotItemBtn> slotItems = new List<SlotItemBtn>();

    [Header("슬롯 아이템 리스트")]
    [SerializeField] private SlotItemBtn slotItemBtnPrefab;
    [SerializeField] private Transform slotItemRoot;

    [Header("경고 팝업")]
    [SerializeField] private UIConfirmPopup confirmPopup;

    public Sprite[] SlotProgressSprite => slotProgressSprite;
    public Sprite[] SlotProgressHoverSprite => slotProgressHoverSprite;
    public Sprite[] SlotProgressFillSprite => slotProgressFillSprite;
    public Sprite[] SlotProgressFillHoverSprite => slotProgressFillHoverSprite;
    public Sprite[] SlotWeaponSprite => slotWeaponSprite;
    public Sprite[] SlotCharacterSprite => slotCharacterSprite;

    void Start()
    {
        GenerateSlotItems();
        for (int i = 0; i < slotItems.Count; i++)
        {
            
            if (SingletonPass<GameDataManager>.instance.SlotsaveDataList.ContainsKey(i))
            {
                // A slot with stage progress gets full data: total progress is the rounded average
                // of deck and relic progress, and the label reads floor+1 then node, so floor 0
                // with node 0 shows "1-1".
                if (SingletonPass<GameDataManager>.instance.StageProgressDataList.ContainsKey(i))
                {
                    int currentNodeIndex = SingletonPass<GameDataManager>.instance.StageProgressDataList[i].currentNodeIndex;
                    if (currentNodeIndex == 0) currentNodeIndex += 1;

                    SetSlotData(i,
                        Mathf.RoundToInt((SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetDeckProgress() + SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetRelicProgress()) / 2),
                        SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetDeckProgress(),
                        SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetRelicProgress(),
                        SingletonPass<GameDataManager>.instance.StageProgressDataList[i].selectCharacter,
                        $"{SingletonPass<GameDataManager>.instance.StageProgressDataList[i].currentFloor + 1}-{currentNodeIndex}",
                        Util.FormatTime(SingletonPass<GameDataManager>.instance.StageProgressDataList[i].playTime),
                        SingletonPass<GameDataManager>.instance.StageProgressDataList[i].selectLevel, false);
                }
                else
                {
                    // Save data with no stage run but nonzero deck progress shows collection
                    // values with no character (chNum -1).
                    if (SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetDeckProgress() != 0)
                    {
                        SetSlotData(i,
                        Mathf.RoundToInt((SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetDeckProgress() + SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetRelicProgress()) / 2),
                        SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetDeckProgress(),
                        SingletonPass<GameDataManager>.instance.SlotsaveDataList[i].GetRelicProgress(),
                        -1, "0-0", "00:00:00", 0, false);
                    }
                    else
                    {
                        // ClearSlot also deletes the slot's save data.
                        slotItems[i].ClearSlot();
                        // 비어있는 슬롯 처리
                    }
                }
            }
            else
            {
                slotItems[i].ClearSlot();
                // 비어있는 슬롯 처리
            }
        }
    }

    public void GenerateSlotItems()
    {
        // Resetting the list keeps indices 0–2 lined up with the new cards, which SetSlotData and
        // RefreshFocus rely on.
        slotItems.Clear();

        for (int i = 0; i < 3; i++)
        {
            var item = Instantiate(slotItemBtnPrefab, slotItemRoot);
            item.name = $"Slot_List_Item_{i}";

            // 슬롯 타입만 지정
            item.SetSlotItemType((SlotItemType)i);
            item.InjectConfirm(confirmPopup);

            slotItems.Add(item);
        }

        // 첫 번째 슬롯에 디폴트 포커스를 설정
        if (slotItems.Count > 0)
        {
            UIFocusManager.Instance.RequestFocus(slotItems[0]);
        }
    }


    public void SetSlotData(int index, int totalProgress, int deckProgress, int relicProgress, int chNum, string stage, string playTime, int depth, bool isEmpty)
    {
        // An index outside the list is ignored.
        if (index < 0 || index >= slotItems.Count)
            return;

        slotItems[index].SetSlotItemBtn(index, totalProgress, deckProgress, relicProgress, chNum, stage, playTime, depth, isEmpty);
    }

    /// <summary>
    /// 슬롯 버튼을 등록하고 클릭 액션을 설정합니다.
    /// </summary>
    public void RegisterButton(SlotItemBtn btn)
    {
        // The Contains check stops a card from being added twice or given its action twice.
        if (!slotButtons.Contains(btn))
        {
            slotButtons.Add(btn);
            SetupButtonAction(btn);
        }
    }

    /// <summary>
    /// 슬롯 버튼의 클릭 액션을 설정합니다.
    /// </summary>
    private void SetupButtonAction(SlotItemBtn btn)
    {
        // Every card gets the same action; the card itself decides whether to resume or call it.
        btn.SetClickAction(OnClickSlot);

        switch (btn.ItemType)
        {
            case SlotItemType.Slot1:
                break;
            case SlotItemType.Slot2:
                break;
            case SlotItemType.Slot3:
                break;
        }
    }

    private void OnClickSlot()
    {
        // Going through OpenPanel pushes the character panel onto TitleManager's stack, so the
        // back button can return here.
        TitleManager.Instance.OpenPanel(TitleManager.Instance.characterPanelManager.gameObject);
    }

    public void RefreshFocus()
    {
        // Focus is cleared first, then only the generated cards are re-registered before the
        // manager picks its default.
        UIFocusManager.Instance.ClearFocus();
        foreach (var btn in slotItems)
        {
            UIFocusManager.Instance.Register(btn);
        }
        UIFocusManager.Instance.SetDefaultFocus();
    }
}
