/*
 * Wires a side panel's map, settings and codex buttons to their actions, and fills six description
 * widgets with localized title and description pairs. Start registers the click handlers once and
 * does the first fill. OnEnable and OnDisable hook SetDescriptionData to the localization change
 * event, so the texts are rebuilt whenever the language switches while the panel is active. The
 * map and settings clicks play a sound before calling their singleton managers; the codex click
 * only opens the assigned panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BIP_RightManager : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] UICodexPanel uiCodexPanel;

    [Header("Buttons")]
    [SerializeField] Button bip_MapBtn;
    [SerializeField] Button bip_SettingBtn;
    [SerializeField] Button bip_CollectionBtn;

    [Header("Description")]
    [SerializeField] DescriptionObject deckDescObj;
    [SerializeField] DescriptionObject relicDescObj;
    [SerializeField] DescriptionObject collectionDescObj;
    [SerializeField] DescriptionObject mapDescObj;
    [SerializeField] DescriptionObject settingDescObj;
    [SerializeField] DescriptionObject speedDescObj;

    /// <summary>
    /// Listeners are added here rather than in OnEnable because Start runs once per object, so
    /// disabling and re-enabling the panel cannot register duplicate click handlers.
    /// </summary>
    void Start()
    {
        bip_MapBtn.onClick.AddListener(OnClickMapButton);
        bip_SettingBtn.onClick.AddListener(OnClickSettingButton);
        bip_CollectionBtn.onClick.AddListener(OnClickCodexButton);

        SetDescriptionData();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so the subscription exists before the first fill; removing
        // it in OnDisable stops a language change from updating widgets on an inactive or
        // destroyed panel.
        I2.Loc.LocalizationManager.OnLocalizeEvent += SetDescriptionData;
    }

    private void OnDisable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= SetDescriptionData;
    }

    private void OnClickMapButton()
    {
        AudioController.PlaySound(AudioController.Sounds.uiLever);
        SingletonPass<GameDataManager>.instance.OnOpenPublicMap(true);
    }

    private void OnClickSettingButton()
    {
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
        SingletonPass<GameSettingManager>.instance.OpenSettingMenu();
    }

    private void OnClickCodexButton()
    {
        uiCodexPanel.OpenPanel();
    }

    /// <summary>
    /// Each block reads the key pair "InfoDesc/Title_X" and "InfoDesc/Desc_X" and passes them to
    /// its widget as a new Description; adding a widget means adding a key pair and a block.
    /// </summary>
    private void SetDescriptionData()
    {
        // The two strings are reused by every block, so each block must assign both before calling
        // Setup.
        string title = "";
        string desc = "";
        string codeName = SingletonPass<GameDataManager>.instance.CurrentCharacterSO.CodeName;

        // Title_Scroll = 주문서
        {
            title = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Title_Scroll");
            desc = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Desc_Scroll");
            deckDescObj.Setup(new Description(title, desc));
        }

        // Title_Relic = 유물
        {
            title = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Title_Relic");
            desc = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Desc_Relic");
            relicDescObj.Setup(new Description(title, desc));
        }

        // Title_Collection = 도감
        {
            title = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Title_Collection");
            desc = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Desc_Collection");
            collectionDescObj.Setup(new Description(title, desc));
        }

        // Title_Map = 지도
        {
            title = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Title_Map");
            desc = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Desc_Map");
            mapDescObj.Setup(new Description(title, desc));
        }

        // Title_Setting = 설정
        {
            title = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Title_Setting");
            desc = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Desc_Setting");
            settingDescObj.Setup(new Description(title, desc));
        }

        // Title_Speed = 배속
        {
            title = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Title_Speed");
            desc = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/Desc_Speed");
            speedDescObj.Setup(new Description(title, desc));
        }
    }
}
