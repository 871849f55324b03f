/*
 * Shows one relic row in the codex and, on pointer enter, opens an extra description popup. Setup
 * toggles the icon and glow against the lock object, builds the localized name and formatted
 * description for the relic, and fills them in only when the relic is unlocked. Locked rows show
 * placeholder text instead.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICodexRelicItem : MonoBehaviour
{
    [Header("UI 요소")]
    [SerializeField] private Image relicIconImg;
    [SerializeField] private Image relicGlowImg;
    [SerializeField] private Text relicListNameTxt;
    [SerializeField] private TextMeshProUGUI relicListContentTxt;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private DescriptionHandler descHandler;


    /// <summary>
    /// 유물 정보와 데이터를 받아 UI를 설정합니다.
    /// </summary>
    public void Setup(CodexDisplayData data)
    {
        this.relicIconImg.gameObject.SetActive(data.IsUnlocked);
        this.relicGlowImg.gameObject.SetActive(data.IsUnlocked);
        this.lockObject.SetActive(!data.IsUnlocked);
        
        
        IItemData itemInfo = data.ItemInfo as IItemData;
        RelicSO relicInfo = data.ItemInfo as RelicSO;
        // Set again on every Setup, so a pooled row always opens the popup for the relic it shows
        // now.
        this.descHandler.SetDescAction(this.SetDescItemList);
        
        
        // A fresh effect instance is created only so GetFormattedDescription can fill the values
        // in the description.
        BaseRelicEffect effect = relicInfo.CreateEffectInstance();
        
        // The localization key is built from the item Id, so each relic needs a matching RelicName
        // entry.
        string localizedName = LocalizationManager.GetTranslation($"RelicName/Relic_Name_{itemInfo.Id}");
        string descWithVars = relicInfo.GetFormattedDescription(effect);
            
        if (data.IsUnlocked)
        {
            this.relicIconImg.sprite = itemInfo.Icon;
            this.relicListNameTxt.text = localizedName;
            this.relicListContentTxt.text = descWithVars;
        }
        else
        {
            // The icon sprite is not set for locked rows, since the icon object is hidden above.
            this.relicListNameTxt.text = "???";
            this.relicListContentTxt.text = "???? ??? ?????";
        }

    }
    /// <summary>
    /// 유물 설명 팝업을 엽니다.
    /// </summary>
    private void SetDescItemList()
    {
        // The manager object is activated before the popup call, so the popup can open even if the
        // manager was inactive.
        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        // The popup receives the text shown right now, which for a locked relic is the
        // placeholder.
        SingletonPass<GameDataManager>.instance.DescManager.OpenAdditionalDescriptionPopup(this.descHandler, this.transform, this.relicListContentTxt.text);
    }
}
