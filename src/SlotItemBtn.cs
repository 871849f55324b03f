/*
 * Drives one save-slot card on the title screen. It shows the slot's collection percentages, a
 * progress gauge, a mark sprite and the saved character, animates with DOTween when focused, and
 * on click either resumes the saved run or runs a click action. SlotPanelManager instantiates each
 * card, sets its ItemType (which is also the slot index) and passes data in through
 * SetSlotItemBtn. The card's Start then registers with UIFocusManager and with SlotPanelManager,
 * which installs the click action. Deleting goes through an injected UIConfirmPopup and ends in
 * ClearSlot, which resets the visuals and removes the slot's save data.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;

/// <summary>
/// The integer values 0–2 double as slot indices passed to GameDataManager and used for the sprite
/// lists in SlotPanelManager.
/// </summary>
public enum SlotItemType
{
    Slot1,
    Slot2,
    Slot3
}

public class SlotItemBtn : MonoBehaviour, IFocusable, IPointerEnterHandler, IPointerClickHandler
{
    [Header("Default Focus")]
    [SerializeField] private bool isDefaultFocus = false;

    /// <summary>
    /// Cast to int, this is the slot index used by OnClick and ClearSlot, so it must match the
    /// card's position in SlotPanelManager's list.
    /// </summary>
    [SerializeField] private SlotItemType itemType;
    /// <summary>
    /// Set only through InjectConfirm; while null, the delete button's handler returns without
    /// doing anything.
    /// </summary>
    private UIConfirmPopup confirmPopup;

    [Header("슬롯 배경 이미지")]
    [SerializeField] private Image slotItemBgImg;
    [SerializeField] private Image slotItemBgHoverImg;
    [SerializeField] private ParticleSystem slotItemDustEff;

    [Header("슬롯 문양 이미지")]
    [SerializeField] private Image slotItemProgressImg;
    [SerializeField] private Image slotItemProgressHoverImg;
    [SerializeField] private Image slotItemProgressFillImg;
    [SerializeField] private Image slotItemProgressFillHoverImg;
    [SerializeField] private Animator slotItemProgressImgAnimator;
    [SerializeField] private Animator slotItemProgressFillImgAnimator;

    [Header("슬롯 진행도 게이지")]
    [SerializeField] private Image slotItemFillBgImg;
    [SerializeField] private GameObject slotItemFillMarker;
    [SerializeField] private GameObject slotItemFillGlowMarker;

    [Header("슬롯 수집 데이터")]
    [SerializeField] private Text slotItemNumTxt;
    [SerializeField] private Text slotItemProgressTxt;
    [SerializeField] private Text slotItemDeckProgressTxt;
    [SerializeField] private Text slotItemRelicProgressTxt;

    [Header("슬롯 캐릭터 데이터")]
    [SerializeField] private Image slotItemCharacterProfileImg;
    [SerializeField] private Text slotItemCharacterNameTxt;
    [SerializeField] private Image slotItemCharacterWeaponImg;
    [SerializeField] private Text slotItemCharacterInfoTxt;
    [SerializeField] private GameObject slotItemCharacterNoData;

    [Header("슬롯 패널")]
    [SerializeField] private GameObject slotItemDataPanel;
    [SerializeField] private GameObject slotItemEmptyPanel;
    [SerializeField] private GameObject slotItemCharacterPanel;

    [Header("슬롯 삭제 버튼")]
    [SerializeField] private Button slotItemDeleteBtn;
    [SerializeField] private Image slotItemDeleteHoverImg;
    [SerializeField] private Image slotItemDeleteImg;
    /// <summary>
    /// When true, the empty panel shows in place of the data panel and the delete button is hidden;
    /// SetSlotItemBtn overwrites it on every call.
    /// </summary>
    [SerializeField] private bool isEmptySlot = true;

    [Header("슬롯 사운드")]
    [SerializeField] private AudioClip slotItemCreateSnd;
    [SerializeField] private AudioClip slotItemEnterSnd;
    [SerializeField] private AudioClip slotItemDeleteSnd;

    /// <summary>
    /// These cached values let UpdateLocalizedText rebuild the character texts when the card is
    /// re-enabled, and they are read only while hasCharacterData is true.
    /// </summary>
    private bool hasCharacterData = false;
    private int characterNumber;
    private string currentStage;
    private string playTimeValue;
    private int difficultyValue;

    /// <summary>
    /// Installed by SlotPanelManager.RegisterButton and invoked only when the slot has no stage
    /// progress to resume.
    /// </summary>
    private System.Action onClickAction;
    public SlotItemType ItemType => itemType;
    public bool IsDefaultFocus => isDefaultFocus;
    public void InjectConfirm(UIConfirmPopup popup)
    {
        confirmPopup = popup;
    }
    
    /// <summary>
    /// Re-translates the character name and info each time the card becomes active, so they follow
    /// the current language.
    /// </summary>
    private void OnEnable()
    {
        UpdateLocalizedText();
    }
    /// <summary>
    /// Registration waits until Start, which runs after SlotPanelManager has set ItemType and
    /// injected the popup on the new instance.
    /// </summary>
    private void Start()
    {
        UIFocusManager.Instance.Register(this);
        TitleManager.Instance.slotPanelManager.RegisterButton(this);

        if (isDefaultFocus)
        {
            UIFocusManager.Instance.RequestFocus(this);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Focus is requested only when the EventSystem reports the pointer over a UI object.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            UIFocusManager.Instance.RequestFocus(this);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    /// <summary>
    /// Puts the card in a placeholder state. Hover images stay active but fully transparent so
    /// later DOFade calls have something to fade in, and the panels follow the serialized
    /// isEmptySlot.
    /// </summary>
    public void InitSlotItemBtn()
    {
        this.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        slotItemBgHoverImg.gameObject.SetActive(true);
        TitleManager.Instance.ImgToAlpha(slotItemBgHoverImg, 0f);
        slotItemDustEff.Stop();

        SetSlotMark(0);

        slotItemProgressHoverImg.gameObject.SetActive(true);
        TitleManager.Instance.ImgToAlpha(slotItemProgressHoverImg, 0f);

        slotItemProgressFillHoverImg.gameObject.SetActive(true);
        TitleManager.Instance.ImgToAlpha(slotItemProgressFillHoverImg, 0f);

        SetSlotFill(0f);

        slotItemNumTxt.text = "X";
        slotItemProgressTxt.text = "X%";
        slotItemDeckProgressTxt.text = "X%";
        slotItemRelicProgressTxt.text = "X%";

        // Character index 0 is used here, so the character sprite arrays and CharacterSOs need at
        // least one entry.
        SetSlotCharacter(0, "X-X", "XX:XX:XX", 1);

        slotItemDeleteBtn.gameObject.SetActive(true);
        TitleManager.Instance.ImgToAlpha(slotItemDeleteHoverImg, 0f);
        TitleManager.Instance.ImgToAlpha(slotItemDeleteImg, 0.6f);

        slotItemDataPanel.SetActive(!isEmptySlot);
        slotItemCharacterPanel.SetActive(!isEmptySlot);
        slotItemCharacterNoData.SetActive(false);
        slotItemEmptyPanel.SetActive(isEmptySlot);
    }

    /// <summary>
    /// slotNum is zero-based and shown plus one. A negative chNum means no character, which hides
    /// the character panel and shows the no-data object.
    /// </summary>
    public void SetSlotItemBtn(int slotNum, int totalProgressPercent, int deckPercent, int relicPercent, int chNum, string currentStage, string playTime, int depth, bool isEmpty)
    {
        isEmptySlot = isEmpty;
        // 슬롯 번호는 항상 표시
        slotItemNumTxt.text = (slotNum + 1).ToString();

        // 슬롯 크기 초기화
        this.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        // 수집 정보 표시
        slotItemProgressTxt.text = $"{totalProgressPercent}%";
        slotItemDeckProgressTxt.text = $"{deckPercent}%";
        slotItemRelicProgressTxt.text = $"{relicPercent}%";

        // 게이지 및 마크 설정
        SetSlotFill(totalProgressPercent);
        // Integer division picks the mark tier: 45% gives 2, 100% gives 5, which is clamped to 4,
        // and negative values clamp to 0.
        int mark = Mathf.Clamp(totalProgressPercent / 20, 0, 4);
        SetSlotMark(mark);

        if (chNum >= 0)
        {
            hasCharacterData = true;
            characterNumber = chNum;
            this.currentStage = currentStage;
            playTimeValue = playTime;
            difficultyValue = depth;

            SetSlotCharacter(chNum, currentStage, playTime, depth);
            slotItemCharacterPanel.SetActive(true);
            slotItemCharacterNoData.SetActive(false);
        }
        else
        {
            hasCharacterData = false;
            slotItemCharacterPanel.SetActive(false);
            slotItemCharacterNoData.SetActive(true);
        }

        // 빈 슬롯 / 데이터 슬롯 패널 전환
        slotItemEmptyPanel.SetActive(isEmptySlot);
        slotItemDataPanel.SetActive(!isEmptySlot);

        // 삭제 버튼은 데이터가 있을 때만 활성화
        slotItemDeleteBtn.gameObject.SetActive(!isEmptySlot);
        TitleManager.Instance.ImgToAlpha(slotItemDeleteHoverImg, 0f);
        TitleManager.Instance.ImgToAlpha(slotItemDeleteImg, isEmptySlot ? 0f : 0.6f);

        // Clearing the listeners first keeps repeated calls from stacking several
        // ShowDeleteConfirm handlers.
        slotItemDeleteBtn.onClick.RemoveAllListeners();
        slotItemDeleteBtn.onClick.AddListener(ShowDeleteConfirm);

        TitleManager.Instance.ImgToAlpha(slotItemBgHoverImg, 0f);
        TitleManager.Instance.ImgToAlpha(slotItemProgressHoverImg, 0f);
        TitleManager.Instance.ImgToAlpha(slotItemProgressFillHoverImg, 0f);

        slotItemProgressHoverImg.gameObject.SetActive(true);
        slotItemProgressFillHoverImg.gameObject.SetActive(true);

        slotItemDustEff.Stop();
        // The mark animations stay frozen at speed 0 until OnFocusEnter sets them back to 1.
        slotItemProgressImgAnimator.speed = 0;
        slotItemProgressFillImgAnimator.speed = 0;
    }




    public void ClearSlot()
    {
        // The slot index is the item's ItemType, set by GenerateSlotItems.
        int slotNum = (int)ItemType;
        // chNum -1 and isEmpty true switch the card to its empty look before the data is removed.
        SetSlotItemBtn(slotNum, 0, 0, 0, -1, "X-X", "XX:XX:XX", 1, true);
        SingletonPass<GameDataManager>.instance.RemoveSlotData(slotNum);

    }

    public void SetSlotItemType(SlotItemType type)
    {
        itemType = type;
    }

    /// <summary>
    /// value indexes four parallel sprite arrays. SetSlotItemBtn passes 0 to 4, so each array needs
    /// five entries.
    /// </summary>
    public void SetSlotMark(int value)
    {
        slotItemProgressImg.sprite = TitleManager.Instance.slotPanelManager.SlotProgressSprite[value];
        slotItemProgressHoverImg.sprite = TitleManager.Instance.slotPanelManager.SlotProgressHoverSprite[value];

        slotItemProgressFillImg.sprite = TitleManager.Instance.slotPanelManager.SlotProgressFillSprite[value];
        slotItemProgressFillHoverImg.sprite = TitleManager.Instance.slotPanelManager.SlotProgressFillHoverSprite[value];
    }

    /// <summary>
    /// The visible gauge maps 0–100% onto image fill 0.312–1.
    /// </summary>
    const float gaugeStart = 0.312f;
    const float gaugeEnd = 1f;
    const float symbolStartAtFill = 0.527f;

    /// <summary>
    /// Example: 50 is clamped unchanged, then Lerp(0.312, 1, 0.5) gives a fill of 0.656. 0 gives
    /// 0.312 and 100 gives 1.
    /// </summary>
    public void SetSlotFill(float percent)
    {
        percent = Mathf.Clamp(percent, 0f, 100f);

        float realFillRatio = Mathf.Lerp(gaugeStart, gaugeEnd, percent / 100f);
        slotItemFillBgImg.fillAmount = realFillRatio;

        UpdateFillMarker(realFillRatio);

        // Marker 설정
        slotItemFillMarker.SetActive(percent > 0f && percent < 100f);
    }

    /// <summary>
    /// chNum indexes SlotCharacterSprite, SlotWeaponSprite and CharacterSOs together. The profile
    /// alpha of 0.5 matches the unfocused value that OnFocusExit restores.
    /// </summary>
    public void SetSlotCharacter(int chNum, string currentStage, string playTime, int difficulty)
    {
        slotItemCharacterProfileImg.sprite = TitleManager.Instance.slotPanelManager.SlotCharacterSprite[chNum];
        TitleManager.Instance.ImgToAlpha(slotItemCharacterProfileImg, 0.5f);

        PlayerCharacterSO characterSO = SingletonPass<GameDataManager>.instance.CharacterSOs[chNum];
        string name = I2.Loc.LocalizationManager.GetTranslation("CharacterSO/PlayerCharacter_Name_" + characterSO.CodeName);
        slotItemCharacterNameTxt.text = name;

        slotItemCharacterWeaponImg.sprite = TitleManager.Instance.slotPanelManager.SlotWeaponSprite[chNum];
        slotItemCharacterWeaponImg.SetNativeSize();

        string info = I2.Loc.LocalizationManager.GetTranslation("Title/SlotPanel_SLI_Character_Info");
        // The translated template receives the stage label, play time and difficulty as format
        // arguments 0, 1 and 2.
        slotItemCharacterInfoTxt.text = string.Format(info, currentStage, playTime, difficulty);
    }

    /// <summary>
    /// Moves the marker to the fill's edge. It takes the local point at height fillAmount × image
    /// height, lowered by 3 units, and converts it to a world position on the image's transform.
    /// </summary>
    private void UpdateFillMarker(float fillAmount)
    {
        // 상단 FillBgImg (RectTransform)
        RectTransform fillImgRect = slotItemFillBgImg.rectTransform;
        RectTransform markerRect = slotItemFillMarker.GetComponent<RectTransform>();

        float parentHeight = fillImgRect.rect.height;
        float fillHeightFromBottom = fillAmount * parentHeight;

        float sizeOffset = -3f;

        Vector3 worldPos = fillImgRect.TransformPoint(new Vector3(0, fillHeightFromBottom + sizeOffset, 0));
        markerRect.position = worldPos;
    }



    public void SetClickAction(System.Action action)
    {
        onClickAction = action;
    }

    public void OnClick()
    {
        // The slot is selected before the check, so the GameDataManager calls that follow run with
        // this slot selected.
        SingletonPass<GameDataManager>.instance.SelectGameSlot((int)itemType);

        if (SingletonPass<GameDataManager>.instance.StageProgressDataList.ContainsKey((int)itemType))
        {
            AudioController.PlaySound(slotItemEnterSnd, 0.5f);

            SingletonPass<GameDataManager>.instance.stageProgressData.SetStartTime();

            SingletonPass<GameDataManager>.instance.SetCharacter(SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter);
            SingletonPass<GameDataManager>.instance.ProgressStart();
            // Until the tutorial is cleared, resuming fades out and loads the tutorial scene
            // directly; otherwise the map scene loads through the fade helper.
            if (!SingletonPass<GameDataManager>.instance.slotsaveData.isClearTutorial)
            {
                FadeSceneManager.Instance.FadeOut(0.5f, () =>
                {
                    SceneManager.LoadScene("09_Tutorial");
                });
            }
            else
            {
                FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
            }
        }
        else
        {
            // A slot without stage progress starts a new run, so control passes to the installed
            // action.
            AudioController.PlaySound(AudioController.Sounds.uiMetalTap, 0.8f);
            onClickAction?.Invoke();
        }
    }

    /// <summary>
    /// Plays a tap sound, grows the card to full size and fades its hover layers in over 0.3 s. It
    /// also shows the glow marker and restarts the mark animators.
    /// </summary>
    public void OnFocusEnter()
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap, 1f);
        this.transform.DOScale(1f, 0.3f)
            .SetEase(Ease.OutBounce);


        slotItemBgHoverImg.DOFade(1f, 0.3f);
        slotItemDustEff.Play();

        slotItemProgressHoverImg.DOFade(1f, 0.3f);
        slotItemProgressFillHoverImg.DOFade(1f, 0.3f);

        slotItemCharacterProfileImg.DOFade(1f, 0.3f);

        slotItemDeleteHoverImg.DOFade(1f, 0.3f);
        slotItemDeleteImg.DOFade(1f, 0.3f);

        slotItemFillGlowMarker.SetActive(true);

        slotItemProgressImgAnimator.speed = 1;
        slotItemProgressFillImgAnimator.speed = 1;
    }

    /// <summary>
    /// Returns every tweened value to the resting state that SetSlotItemBtn sets: scale 0.9, hover
    /// layers at 0, profile at 0.5, delete image at 0.6 and animators paused.
    /// </summary>
    public void OnFocusExit()
    {
        this.transform.DOScale(0.9f, 0.3f)
            .SetEase(Ease.OutBounce);


        slotItemBgHoverImg.DOFade(0f, 0.3f);
        slotItemDustEff.Stop();

        slotItemProgressHoverImg.DOFade(0f, 0.3f);
        slotItemProgressFillHoverImg.DOFade(0f, 0.3f);

        slotItemCharacterProfileImg.DOFade(0.5f, 0.3f);

        slotItemDeleteHoverImg.DOFade(0f, 0.3f);
        slotItemDeleteImg.DOFade(0.6f, 0.3f);

        slotItemFillGlowMarker.SetActive(false);

        slotItemProgressImgAnimator.speed = 0;
        slotItemProgressFillImgAnimator.speed = 0;
    }

    public RectTransform GetRectTransform() => GetComponent<RectTransform>();

    private void ShowDeleteConfirm()
    {
        // Without an injected popup, the click is ignored.
        if (confirmPopup == null)
            return;
        AudioController.PlaySound(AudioController.Sounds.uiPencilTap, 1f);
        string msg = LocalizationManager.GetTranslation("Title/Slot_Confirm_Popup");
        // The slot is cleared only from the popup's confirm callback, after the delete sound.
        confirmPopup.Open(msg, () =>
        {
            AudioController.PlaySound(slotItemDeleteSnd, 1f);
            ClearSlot();
        });
    }

    /// <summary>
    /// Cards that hold no character data are skipped, since there is no cached index to rebuild
    /// from.
    /// </summary>
    private void UpdateLocalizedText()
    {
        if (hasCharacterData)
        {
            SetSlotCharacter(characterNumber, currentStage, playTimeValue, difficultyValue);
        }
    }
}
