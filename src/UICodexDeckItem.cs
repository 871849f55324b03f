/*
 * Fills one codex entry for a scroll item in either its unlocked or its locked form. Setup first
 * applies the visuals both states share and registers SetDescItemList with the description
 * handler. It then either shows the icon, localized name and effect text, or hides the icon and
 * shows the lock object with a rarity-based shadow colour and placeholder text. SetDescItemList
 * opens a popup anchored at this item with whatever descText currently holds, so a locked entry's
 * popup shows the placeholder.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICodexDeckItem : MonoBehaviour
{
    [Header("아이템 정보 UI")]
    [SerializeField] private Image iconImg;
    [SerializeField] private Image bgImg; 
    [SerializeField] private Image lineImg; 
    //해금 시 배경 광원 표시용
    [SerializeField] private Image glowImg;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private Image shadowImg;
    [SerializeField] private Image lockedImg;
    
    [SerializeField] private Text nameText;
    [SerializeField] private TextMeshProUGUI descText;

    [SerializeField] private DescriptionHandler descHandler;

    /// <summary>
    /// None of the serialized references or visualData is null-checked, so all must be assigned
    /// before calling.
    /// </summary>
    public void Setup(ScrollSO scrollSO, bool isUnlocked, ScrollVisualSO visualData)
    {
        // --- [공통 비주얼 적용] ---
        bgImg.sprite = visualData.BgSprite;
        iconImg.color = visualData.IconColor;

        lineImg.sprite = visualData.BasiclineSprite;
        lineImg.color = visualData.LineColor;

        glowImg.gameObject.SetActive(isUnlocked);
        
        descHandler.SetDescAction(SetDescItemList);
        
        if (isUnlocked)
        {
            // --- [해금 상태] ---
            iconImg.gameObject.SetActive(true);

            if (lockObject.activeSelf)
            {
                lockObject.SetActive(false);
            }
            
            iconImg.sprite = scrollSO.SpawnSprite;
            // The name comes from the key DeckName/Name_<ID>, so ID 12 looks up DeckName/Name_12.
            nameText.text = LocalizationManager.GetTranslation($"DeckName/Name_{scrollSO.ID}");

            //정보 텍스트에 해금 상태의 설명 넣기
            descText.text = scrollSO.EffectDesc();
        }
        // --- [미해금 상태(잠김)] ---
        else
        {
            // 등급에 따른 그림자 색 선택
            if (scrollSO.Rarity == eObjectRarity.Common)
            {
                // Common scrolls get a gray shadow; every other rarity falls through to black.
                shadowImg.color = Color.gray;
            }
            else
            {
                shadowImg.color = Color.black;
            }

            // In the locked state the lock icon takes the icon tint from the visual set.
            lockedImg.color = visualData.IconColor;
            
            iconImg.gameObject.SetActive(false);
            lockObject.SetActive(true);
            
            nameText.text = "???";
            //정보 텍스트에는 잠금 사유
            descText.text = "???? ??? ?????? ???";
        }
    }
    
    public void Setup(ScrollSO scrollSO, ScrollVisualSO visualData, DeckListMode mode)
    {
        
    }

    //팝업으로 뜰 리스트
    private void SetDescItemList()
    {
        // The manager object is activated before the popup is opened on it.
        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenAdditionalDescriptionPopup(descHandler, this.transform, descText.text);
    }
}
