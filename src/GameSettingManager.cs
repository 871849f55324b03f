/*
 * Loads, defaults, applies and saves the player's settings. After the game data manager reports
 * that its init is done, StartSetting reads the settings JSON from PlayerPrefs under the setting
 * save key, or fills defaults with Init and writes them once. It then pushes sound levels to
 * AudioController and resolution, window mode, language and vsync to the engine. UI code changes
 * SettingData through the property, then calls SetSoundSetting or SetScreenSetting to apply it and
 * SaveSetting to persist it.
 */
using I2.Loc;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

public class GameSettingManager : SingletonPass<GameSettingManager>
{
    private SettingData settingData;
    public SettingData SettingData { get { return settingData; } }

    [SerializeField]
    private GameObject settingCanvas;
    [SerializeField]
    private SettingManager settingManager;
    [SerializeField]
    private TMP_Dropdown resolutionDropdown;

    public override void Awake()
    {
        base.Awake();
        // Settings are not loaded in Awake. They wait for this event, so SettingData stays null
        // until it fires.
        GameDataManager.OnCompletedInit += StartSetting;
    }

    private void StartSetting()
    {
        settingData = new SettingData();

        // A missing key means first run. Defaults are then saved right away, so later starts take
        // the load path.
        if (PlayerPrefs.HasKey(SingletonPass<GameDataManager>.instance.GetSaveKey(SaveKey.Setting)))
            LoadSetting();
        else
        {
            Init();
            SaveSetting();
        }

        SetSoundSetting();
        SetScreenSetting();
    }

    public void Init()
    {
        settingData.gameVersion = Application.version;
        // This runs before languageDropdownValue is read from the InitialLanguage key below.
        InitialLanguageSetter.SetInitialLanguage();

        settingData.volumeToggleIsOn = false;
        settingData.volumeValue = 1f;

        settingData.backgroundVolumeToggleIsOn = false;
        settingData.backgroundVolumeValue = 1f;

        settingData.effectVolumeToggleIsOn = false;
        settingData.effectVolumeValue = 1f;

        settingData.buttonVolumeToggleIsOn = false;
        settingData.buttonVolumeValue = 1f;

        settingData.backgroundMuteToggleIsOn = false;

        settingData.resolutionDropdownValue = 0;
        settingData.screenDropdownValue = 0;
        settingData.languageDropdownValue = GetInitLanguage();

        settingData.verticalSynchronizationToggleIsOn = true;
    }

    public void OpenSettingMenu()
    {
        settingCanvas.SetActive(true);
        settingManager.OpenMenu();
        // startMenu is true when the menu is opened this way and false when the settings panel is
        // opened directly.
        settingManager.startMenu = true;
    }

    public void OpenSettingDirect()
    {
        settingCanvas.SetActive(true);
        settingManager.OpenSettingPanel();
        settingManager.startMenu = false;
    }

    public void SetSoundSetting()
    {
        // A toggle that is on sends 0, otherwise the stored level. For example, toggle on with
        // volumeValue 0.7 gives SetVolume(0), and toggle off gives 0.7.
        AudioController.SetVolume(settingData.volumeToggleIsOn ? 0f : settingData.volumeValue);
        AudioController.SetBackgroundVolume(settingData.backgroundVolumeToggleIsOn ? 0f : settingData.backgroundVolumeValue);
        AudioController.SetEffectVolume(settingData.effectVolumeToggleIsOn ? 0f : settingData.effectVolumeValue);
        AudioController.SetButtonVolume(settingData.buttonVolumeToggleIsOn ? 0f : settingData.buttonVolumeValue);
    }

    public int GetInitLanguage()
    {
        // Maps the stored language name to a dropdown index, defaulting to English when the key is
        // absent.
        string language = PlayerPrefs.GetString("InitialLanguage", "English");

        switch (language)
        {
            case "Korean": return 0;
            case "English": return 1;
            case "Japanese": return 2;
            case "Chinese":
            // Both Chinese names map to index 3, which SetScreenSetting turns into
            // ChineseSimplified.
            case "ChineseSimplified": return 3;
            case "ChineseTraditional": return 4;
            case "German": return 5;
            default: return 1; // fallback to English
        }
    }

    public void SetScreenSetting()
    {
        // The selected option's text must read WIDTHxHEIGHT, such as 1920x1080, which splits to
        // 1920 and 1080. Other text makes int.Parse throw, and an index past the option list
        // throws too.
        string[] arrResolutionX = resolutionDropdown.options[settingData.resolutionDropdownValue].text.Split('x');

        int resolutionX = int.Parse(arrResolutionX[0]);
        int resolutionY = int.Parse(arrResolutionX[1]);

        switch (settingData.screenDropdownValue)
        {
            case 0:
                Screen.SetResolution(resolutionX, resolutionY, FullScreenMode.FullScreenWindow);
                break;
            case 1:
                Screen.SetResolution(resolutionX, resolutionY, FullScreenMode.MaximizedWindow);
                break;
            case 2:
                Screen.SetResolution(resolutionX, resolutionY, FullScreenMode.Windowed);
                break;
            // Values outside 0 to 2 fall back to borderless full-screen window.
            default:
                Screen.SetResolution(resolutionX, resolutionY, FullScreenMode.FullScreenWindow);
                break;
        }

        switch (settingData.languageDropdownValue)
        {
            case 0:
                LocalizationManager.CurrentLanguage = "Korean";
                break;
            case 1:
                LocalizationManager.CurrentLanguage = "English";
                break;
            case 2:
                LocalizationManager.CurrentLanguage = "Japanese";
                break;
            case 3:
                LocalizationManager.CurrentLanguage = "ChineseSimplified";
                break;
            case 4:
                LocalizationManager.CurrentLanguage = "ChineseTraditional";
                break;
            case 5:
                LocalizationManager.CurrentLanguage = "German";
                break;
            // GetInitLanguage never produces index 6. Indexes outside 0 to 6 leave the current
            // language as it is.
            case 6:
                LocalizationManager.CurrentLanguage = "Thai";
                break;
        }

        QualitySettings.vSyncCount = settingData.verticalSynchronizationToggleIsOn ? 1 : 0;
    }

    public void SaveSetting()
    {
        string jData = JsonConvert.SerializeObject(settingData, Formatting.Indented);
        PlayerPrefs.SetString(SingletonPass<GameDataManager>.instance.GetSaveKey(SaveKey.Setting), jData);
        // Save writes PlayerPrefs to disk now instead of waiting for quit.
        PlayerPrefs.Save();
    }

    private void LoadSetting()
    {
        string jData = PlayerPrefs.GetString(SingletonPass<GameDataManager>.instance.GetSaveKey(SaveKey.Setting));
        settingData = JsonConvert.DeserializeObject<SettingData>(jData);
        // The deserialized data is passed through the game data manager's save data check, and its
        // result replaces it.
        settingData = SingletonPass<GameDataManager>.instance.SaveDataCheck.CheckSettingSaveData(settingData);
    }
}

/// <summary>
/// The field initializers match the volume and vsync defaults from Init, so keys absent from the
/// saved JSON keep these values when Newtonsoft deserializes it.
/// </summary>
public class SettingData
{
    /// <summary>
    /// Each volume ToggleIsOn flag mutes its channel when true, and SetSoundSetting then sends 0
    /// for that channel.
    /// </summary>
    public bool volumeToggleIsOn;
    public bool backgroundVolumeToggleIsOn;
    public bool effectVolumeToggleIsOn;
    public bool buttonVolumeToggleIsOn;
    public bool backgroundMuteToggleIsOn;
    public int resolutionDropdownValue;
    public int screenDropdownValue;
    public int languageDropdownValue;
    public string gameVersion = "0.0.0";

    public float volumeValue = 1f;
    public float backgroundVolumeValue = 1f;
    public float effectVolumeValue = 1f;
    public float buttonVolumeValue = 1f;
    public bool verticalSynchronizationToggleIsOn = true;
}
