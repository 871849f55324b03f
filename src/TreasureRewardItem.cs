/*
 * Fills one reward row with a relic's icon and localized name and description, and hooks its
 * description handler so the shared description popup opens with this row's text.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TreasureRewardItem : MonoBehaviour
{
    [SerializeField]
    private Text trpListNameTxt;
    [SerializeField]
    private Image trpListIconImg;
    [SerializeField]
    private TextMeshProUGUI trpListContentTxt;
    [SerializeField]
    private DescriptionHandler descHandler;

    public void SetOwnedRelic(RelicSO relic)
    {
        // Keys are built from the relic ID, so a relic with ID 7 reads RelicName/Relic_Name_7 and
        // RelicDesc/Relic_Desc_7.
        string name = LocalizationManager.GetTranslation(string.Format("RelicName/Relic_Name_{0}", relic.ID), true, 0, true, false, null, null, true);
        string desc = LocalizationManager.GetTranslation(string.Format("RelicDesc/Relic_Desc_{0}", relic.ID), true, 0, true, false, null, null, true);

        trpListIconImg.sprite = relic.SpawnSprite;
        trpListNameTxt.text = name;
        trpListContentTxt.text = desc;
        // The callback reads trpListContentTxt.text when it runs, so it shows whatever description
        // is set at that time.
        descHandler.SetDescAction(SetDescItemList);
    }

    private void SetDescItemList()
    {
        // The popup's GameObject is switched on first, then opened next to this row's transform.
        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenAdditionalDescriptionPopup(descHandler, transform, trpListContentTxt.text);
    }
}
