/*
 * Runs the game's boot-scene managers from fresh statics and checks what boot, the settings panel,
 * the pause menu, the game-speed button and analytics do with saves and services. Boot clears the
 * singleton statics and creates the managers. StartRun writes a run into a slot the way the game
 * saves it. Ui and SettingsCanvas build an inactive settings canvas by putting components into
 * serialized fields by name. The tests then click buttons through onClick or the EventSystem and
 * advance Host frames. They read results from PlayerPrefs, the log, Time.timeScale and the
 * managers' fields.
 */
using System.Linq;
using I2.Loc;
using Newtonsoft.Json;
using TMPro;
using Unity.Services.Analytics;
using Unity.Services.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BootTests : GameTest
{
    static bool AtTitle() => ActiveScene == "00_Title";

    /// <summary>The boot scene's objects; the game's statics start fresh as in a new player.</summary>
    static GameDataManager Boot()
    {
        // Statics outlive a test's objects, so the singleton instances and the OnCompletedInit
        // handlers are reset to null before new managers are made.
        SetStatic(typeof(SingletonPass<GameDataManager>), "instance", null);
        SetStatic(typeof(SingletonPass<GameSettingManager>), "instance", null);
        SetStatic(typeof(FadeSceneManager), "Instance", null);
        SetStatic(typeof(AudioController), "audioController", null);
        SetStatic(typeof(GameDataManager), "OnCompletedInit", null);
        Make<SteamManager>();
        Make<FadeSceneManager>(f => Parts(f, "fadeImage"));
        Make<GameSettingManager>(s => Ui<TMP_Dropdown>(s, "resolutionDropdown").options.Add(new TMP_Dropdown.OptionData("1920x1080")));
        Make<UGSAnalyticsManager>();
        // GameDataManager is created after the other managers, with audio settings and a single
        // character asset.
        return Make<GameDataManager>(g => Set(Set(g, "_audioSettings", AudioSettingsOf()), "characterSOs", new[] { Asset<PlayerCharacterSO>() }));
    }

    /// <summary>A run in progress in the slot, saved as the game saves it.</summary>
    static void StartRun(GameDataManager gdm, int slot, StageProgressData progress)
    {
        // Selecting the slot comes first. The progress is then kept in memory and saved under the
        // progress key with the slot number appended, for example the key followed by 2 for slot
        // 2. The frame lets that save run.
        gdm.SelectGameSlot(slot);
        gdm.StageProgressDataList.Add(slot, progress);
        SaveService.Save(gdm.GetSaveKey(SaveKey.Progress) + slot, progress);
        Host.Frame();
    }

    /// <summary>A UI component on its own object, put in the owner's serialized field (if an owner is given).</summary>
    static T Ui<T>(Component owner, string field, GameObject parent = null) where T : Component
    {
        // The component gets its own object named after the field, placed under the parent when
        // one is given.
        var c = UI<T>(parent: parent?.transform, name: field);
        if (owner != null) Set(owner, field, c);
        return c;
    }

    /// <summary>The settings canvas (inactive): SettingManager over the pause menu and the settings panel it opens (settingPC).</summary>
    static (SettingMenu, SettingMobile) SettingsCanvas()
    {
        var canvas = new GameObject("SettingCanvas");
        // The canvas starts inactive. OpenSettingMenu shows it, and continue hides it again.
        canvas.SetActive(false);
        var manager = canvas.AddComponent<SettingManager>();
        var menu = Ui<SettingMenu>(null, "settingMenu", canvas);
        var panel = Ui<SettingMobile>(null, "settingPC", canvas);
        // Set returns its target, so the three fields are set on the manager in one chain.
        Set(Set(Set(manager, "settingMenu", menu.gameObject), "settingPC", panel.gameObject), "settingCanvas", canvas);
        // settingMobile gets a bare object. The PC panel is the one these tests drive.
        Set(manager, "settingMobile", new GameObject("settingMobile"));
        // The panel starts hidden, and the menu's settingBtn opens it.
        panel.gameObject.SetActive(false);
        Set(menu, "settingManager", manager);
        Set(panel, "settingManager", manager);
        foreach (var b in new[] { "continueBtn", "settingBtn", "compendiumButton", "restartBtn", "mainBtn", "saveAndExitBtn", "backgroundBtn" })
            Ui<Button>(menu, b);
        foreach (var v in new[] { "volume", "backgroundVolume", "effectVolume", "buttonVolume" })
        {
            Ui<Toggle>(panel, v + "Toggle");
            Ui<Slider>(panel, v + "Slider");
        }
        // The seven languages are in dropdown order: index 2 is Japanese and 5 is German, which
        // the tests below rely on.
        Ui<TMP_Dropdown>(panel, "languageDropdown").options.AddRange(new[] { "Korean", "English", "Japanese", "ChineseSimplified", "ChineseTraditional", "German", "Thai" }.Select(l => new TMP_Dropdown.OptionData(l)));
        foreach (var f in new[] { "initializeBtn", "applyBtn", "cancelBtn" }) Ui<Button>(panel, f);
        Ui<Toggle>(panel, "verticalSynchronizationToggle");
        // These hand the canvas and manager to GameSettingManager, which OpenSettingMenu goes
        // through.
        Set(GameSettingManager.instance, "settingCanvas", canvas);
        Set(GameSettingManager.instance, "settingManager", manager);
        // Button clicks and EventSystem.current in the speed test need an EventSystem.
        Make<EventSystem>();
        return (menu, panel);
    }

    [Fact]
    public void BootWaitsForSteamLoadsSavesAndSettingsThenAsksForTitle()
    {
        var gdm = Boot();
        // 235 frames stop just short of the Steam wait, so the title must not be reached yet. 60
        // more frames must get there.
        Assert.False(Host.RunUntil(AtTitle, 235)); // Steam is waited for 8 s (240 frames)
        Assert.True(Host.RunUntil(AtTitle, 60));

        // Without Steam, the timeout is only logged as a warning and boot carries on.
        Assert.Contains("Warning: SteamManager initialization timed out.", Host.Log);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        Assert.Equal(Application.version, gdm.PublicData.gameVersion);
        Assert.Empty(gdm.SlotsaveDataList);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.True(UGSAnalyticsManager.IsReady);

        // The next start loads what this one saved: the public record, a slot with its run (saved by an older
        // version: migrated), the settings; a slot from 0.1.2 is dropped.
        StartRun(gdm, 2, new StageProgressData { gold = 77 });
        // 0.2.0 is older than the running version, so the next boot must migrate the slot and
        // stamp it with Application.version.
        gdm.SlotsaveDataList[2].gameVersion = "0.2.0";
        gdm.SaveSlotData();
        gdm.SelectGameSlot(1);
        // Slot 1 is marked 0.1.2, which the next boot drops.
        gdm.SlotsaveDataList[1].gameVersion = "0.1.2";
        gdm.SaveSlotData();
        // Dropdown value 5 is German in the language list.
        GameSettingManager.instance.SettingData.languageDropdownValue = 5;
        GameSettingManager.instance.SaveSetting();
        // Reset clears the running objects but keeps what was saved, so the second Boot reads it
        // as a new start would.
        Host.Reset();
        gdm = Boot();
        Assert.True(Host.RunUntil(AtTitle));
        Assert.DoesNotContain("Warning: PublicSaveData :: NotFound", Host.Log);
        // Only slot 2 survives: slot 1 was dropped for its version.
        Assert.Equal(new[] { 2 }, gdm.SlotsaveDataList.Keys);
        Assert.Equal(Application.version, gdm.SlotsaveDataList[2].gameVersion);
        Assert.Equal(77, gdm.StageProgressDataList[2].gold);
        Assert.Equal("German", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void SettingsPanelChangesVolumesAndLanguageThenAppliesAndSavesThem()
    {
        var gdm = Boot();
        Host.RunUntil(AtTitle);
        var (menu, panel) = SettingsCanvas();
        GameSettingManager.instance.OpenSettingMenu();
        Host.Frame(); // the menu's Start adds its listeners
        // Opening the pause menu stops time.
        Assert.Equal(0f, Time.timeScale);
        Get<Button>(menu, "settingBtn").onClick.Invoke();
        Host.Frame(); // the panel's Start adds its listeners

        Get<Slider>(panel, "volumeSlider").value = 0.4f;
        // Slider changes reach the audio at once, before Apply.
        Assert.Equal(0.4f, AudioController.GetVolume());
        Get<Slider>(panel, "effectVolumeSlider").value = 0f; // dragging to 0 mutes
        // Dragging a slider to 0 turns its mute toggle on.
        Assert.True(Get<Toggle>(panel, "effectVolumeToggle").isOn);
        Get<TMP_Dropdown>(panel, "languageDropdown").value = 2;
        Assert.Equal("English", LocalizationManager.CurrentLanguage); // language waits for Apply

        Get<Button>(panel, "applyBtn").onClick.Invoke();
        Assert.Equal("Japanese", LocalizationManager.CurrentLanguage);
        // Settings are stored as JSON in PlayerPrefs under the setting key.
        var saved = JsonConvert.DeserializeObject<SettingData>(PlayerPrefs.GetString(gdm.GetSaveKey(SaveKey.Setting)));
        Assert.Equal((0.4f, true, 2), (saved.volumeValue, saved.effectVolumeToggleIsOn, saved.languageDropdownValue));
        Assert.True(menu.gameObject.activeSelf); // opened from the menu: back to it

        // Cancel undoes live volume edits made since the panel opened.
        Get<Button>(menu, "settingBtn").onClick.Invoke();
        // Cancel must restore 0.4 both in the stored settings and in the live audio.
        Get<Slider>(panel, "volumeSlider").value = 0.9f;
        Get<Button>(panel, "cancelBtn").onClick.Invoke();
        Assert.Equal(0.4f, GameSettingManager.instance.SettingData.volumeValue);
        Assert.Equal(0.4f, AudioController.GetVolume());

        // Continue hides the settings canvas and gives time back.
        Get<Button>(menu, "continueBtn").onClick.Invoke();
        Assert.False(Get<GameObject>(GameSettingManager.instance, "settingCanvas").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PauseMenuRestartDropsTheRunAndMainKeepsIt(bool restart)
    {
        var gdm = Boot();
        Host.RunUntil(AtTitle);
        StartRun(gdm, 0, new StageProgressData());
        // A map in memory that both buttons must clear.
        gdm.mapDataSave = new Map.Map();
        SceneManager.LoadScene("01_Map");
        Host.Frame();
        var (menu, _) = SettingsCanvas();
        GameSettingManager.instance.OpenSettingMenu();
        Host.Frame();

        // Restart goes back to character select and drops the run. Main goes to the title and
        // keeps both the run and the saved Map_0 key.
        Get<Button>(menu, restart ? "restartBtn" : "mainBtn").onClick.Invoke();
        // Time scale must already be back to 1 from the pause.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Host.RunUntil(AtTitle, 60));

        Assert.Null(gdm.mapDataSave);
        Assert.Equal(restart ? eReturnTitleType.Character : eReturnTitleType.Title, gdm.returnTitleType);
        Assert.Equal(!restart, gdm.StageProgressDataList.ContainsKey(0));
        Assert.Equal(!restart, PlayerPrefs.HasKey("Map_0"));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void GameSpeedButtonCyclesSpeedIntoSlotDataAndPauseGivesItBack()
    {
        var gdm = Boot();
        Host.RunUntil(AtTitle);
        // The speed index is stored in the slot data, so a slot is selected first.
        gdm.SelectGameSlot(0);
        var (menu, _) = SettingsCanvas();
        var btn = Make<GameSpeedBtn>(b =>
        {
            Ui<CanvasGroup>(b, "gameSpeedCG");
            Ui<Text>(b, "gameSpeedTxt");
            Ui<Image>(b, "gameSpeedArrow");
            Set(b, "gameSpeedArrowSprites", new[] { new Sprite(), new Sprite() });
            Set(b, "gameSpeedLines", new[] { new GameObject("line", typeof(RectTransform)).AddComponent<Image>() });
        });
        // Clicks go through the EventSystem's pointer-click handler, so GameSpeedBtn receives them
        // as it would a pointer click.
        void Click() => ExecuteEvents.Execute(btn.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

        Click();
        // One click moves the index from 0 to 1: time scale 1.5, shown as "2X".
        Assert.Equal((1.5f, 1, "2X"), (Time.timeScale, gdm.slotsaveData.speedIndex, Get<Text>(btn, "gameSpeedTxt").text));
        GameSettingManager.instance.OpenSettingMenu();
        Host.Frame();
        // Pausing sets the scale to 0. Continue restores the chosen 1.5, not 1.
        Assert.Equal(0f, Time.timeScale);
        Get<Button>(menu, "continueBtn").onClick.Invoke();
        Assert.Equal(1.5f, Time.timeScale);

        Click();
        // A second click goes back to index 0: scale 1, shown as "1X".
        Assert.Equal((1f, 0, "1X"), (Time.timeScale, gdm.slotsaveData.speedIndex, Get<Text>(btn, "gameSpeedTxt").text));
        Host.Frames(10);
        Assert.False(Get<Image[]>(btn, "gameSpeedLines")[0].gameObject.activeSelf); // lines fade out at 1x
    }

    [Theory]
    [InlineData(eServicePlatform.STEAM, "STEAM_0")]
    [InlineData(eServicePlatform.STOVE, "STOVE_test")]
    public void AnalyticsRecordsEventsOnlyAfterInit(eServicePlatform platform, string userId)
    {
        // The ready flag is a static auto-property. It is reset through its backing field so an
        // earlier test's Init does not count.
        SetStatic(typeof(UGSAnalyticsManager), "<startDataCollection>k__BackingField", false);
        var analytics = Make<UGSAnalyticsManager>();
        var progress = new StageProgressData { selectLevel = 3, currentFloor = 2 };

        analytics.RecordLog_StartStage(1, progress);
        // Before Init, recording only logs a warning.
        Assert.Contains("Warning: UGS Analytics is not ready.", Host.Log);

        analytics.Init(platform);
        Assert.Equal(ServicesInitializationState.Initialized, UnityServices.State);
        // The external user id is set from the platform: STEAM_0 and STOVE_test in the two data
        // rows.
        Assert.Equal(userId, UnityServices.ExternalUserId);
        analytics.RecordLog_StartStage(1, progress);
        var e = Assert.Single(AnalyticsService.Instance.RecordedEvents);
        Assert.Equal("ms_StartStage", e.Name);
        // The parameters come from the character 1 argument and the progress's selectLevel 3 and
        // currentFloor 2.
        Assert.Equal((1, 3, 2), ((int)e.Parameters["ms_character"], (int)e.Parameters["ms_abyssLevel"], (int)e.Parameters["ms_floorLevel"]));
    }
}
