/*
 * Drives the mobile settings panel. On enable it copies the saved volume, language and vsync
 * values from GameSettingManager into the controls and snapshots the volume state. Volume edits
 * are written straight into SettingData and applied at once. Apply stores language and vsync and
 * calls SaveSetting, while Cancel writes the volume snapshot back. Each of the four channels pairs
 * a mute toggle with a slider that keep each other in sync. Apply and Cancel both return to the
 * menu when startMenu is set and otherwise close the settings.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingMobile : MonoBehaviour
{
    [SerializeField] private SettingManager settingManager;

    [Header("음량")]
    [SerializeField] private Toggle volumeToggle;
    [SerializeField] private Slider volumeSlider;
    /// <summary>
    /// Snapshot taken in InitSetting that VolumeCancel writes back into SettingData.
    /// </summary>
    private bool preVolumeToggle;
    private float preVolumeValue;
    /// <summary>
    /// Level to restore when the mute toggle is turned off; it is refreshed from SettingData each
    /// time the toggle is turned on.
    /// </summary>
    private float tempVolumeValue = 1f;

    /// <summary>
    /// The background, effect and button channels below repeat the same snapshot and restore fields
    /// as the master volume.
    /// </summary>
    [SerializeField] private Toggle backgroundVolumeToggle;
    [SerializeField] private Slider backgroundVolumeSlider;
    private bool preBackgroundVolumeToggle;
    private float preBackgroundVolumeValue;
    private float tempBackgroundVolumeValue = 1f;

    [SerializeField] private Toggle effectVolumeToggle;
    [SerializeField] private Slider effectVolumeSlider;
    private bool preEffectVolumeToggle;
    private float preEffectVolumeValue;
    private float tempEffectVolumeValue = 1f;

    [SerializeField] private Toggle buttonVolumeToggle;
    [SerializeField] private Slider buttonVolumeSlider;
    private bool preButtonVolumeToggle;
    private float preButtonVolumeValue;
    private float tempButtonVolumeValue = 1f;

    [Header("화면")]
    [SerializeField] private TMP_Dropdown languageDropdown;
    [SerializeField] private Toggle verticalSynchronizationToggle;

    [Header("버튼")]
    [SerializeField] private Button initializeBtn;
    [SerializeField] private Button applyBtn;
    [SerializeField] private Button cancelBtn;

    /// <summary>
    /// On first activation OnEnable runs before Start, so the first InitSetting fires none of these
    /// handlers. Later enables do fire them for any control whose value changes.
    /// </summary>
    void Start()
    {
        volumeToggle.onValueChanged.AddListener(OnValueChangedVolumeToggle);
        volumeSlider.onValueChanged.AddListener(OnValueChangedVolumeSlider);

        backgroundVolumeToggle.onValueChanged.AddListener(OnValueChangedBackgroundVolumeToggle);
        backgroundVolumeSlider.onValueChanged.AddListener(OnValueChangedBackgroundVolumeSlider);

        effectVolumeToggle.onValueChanged.AddListener(OnValueChangedEffectVolumeToggle);
        effectVolumeSlider.onValueChanged.AddListener(OnValueChangedEffectVolumeSlider);

        buttonVolumeToggle.onValueChanged.AddListener(OnValueChangedButtonVolumeToggle);
        buttonVolumeSlider.onValueChanged.AddListener(OnValueChangedButtonVolumeSlider);

        languageDropdown.onValueChanged.AddListener(OnValueChangedLanguageDropdown);
        verticalSynchronizationToggle.onValueChanged.AddListener(OnValueChangedVerticalSyncToggle);

        initializeBtn.onClick.AddListener(Initialized);
        applyBtn.onClick.AddListener(ApplySetting);
        cancelBtn.onClick.AddListener(OnClickCancelButton);
    }

    private void OnEnable()
    {
        InitSetting();
    }

    private void InitSetting()
    {
        volumeToggle.isOn = SingletonPass<GameSettingManager>.instance.SettingData.volumeToggleIsOn;
        // A muted channel shows its slider at 0 instead of its stored level.
        volumeSlider.value = volumeToggle.isOn ? 0 : SingletonPass<GameSettingManager>.instance.SettingData.volumeValue;
        preVolumeToggle = volumeToggle.isOn;
        // The snapshot copies the slider rather than SettingData, so a muted channel is
        // snapshotted at level 0 and Cancel writes 0 back as its volumeValue.
        preVolumeValue = volumeSlider.value;

        backgroundVolumeToggle.isOn = SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeToggleIsOn;
        backgroundVolumeSlider.value = backgroundVolumeToggle.isOn ? 0 : SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeValue;
        preBackgroundVolumeToggle = backgroundVolumeToggle.isOn;
        preBackgroundVolumeValue = backgroundVolumeSlider.value;

        effectVolumeToggle.isOn = SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeToggleIsOn;
        effectVolumeSlider.value = effectVolumeToggle.isOn ? 0 : SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeValue;
        preEffectVolumeToggle = effectVolumeToggle.isOn;
        preEffectVolumeValue = effectVolumeSlider.value;

        buttonVolumeToggle.isOn = SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeToggleIsOn;
        buttonVolumeSlider.value = buttonVolumeToggle.isOn ? 0 : SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeValue;
        preButtonVolumeToggle = buttonVolumeToggle.isOn;
        preButtonVolumeValue = buttonVolumeSlider.value;

        languageDropdown.value = SingletonPass<GameSettingManager>.instance.SettingData.languageDropdownValue;
        verticalSynchronizationToggle.isOn = SingletonPass<GameSettingManager>.instance.SettingData.verticalSynchronizationToggleIsOn;
    }
    /// <summary>
    /// Resets the controls to defaults: each channel unmuted at level 1, the language index
    /// GameSettingManager reports as initial, and vsync on. Through the change listeners the
    /// volumes reach SettingData and the sound at once, while language and vsync wait for Apply.
    /// </summary>
    private void ReturnSetting()
    {
        volumeToggle.isOn = false;
        volumeSlider.value = 1;

        backgroundVolumeToggle.isOn = false;
        backgroundVolumeSlider.value = 1f;

        effectVolumeToggle.isOn = false;
        effectVolumeSlider.value = 1f;

        buttonVolumeToggle.isOn = false;
        buttonVolumeSlider.value = 1f;

        languageDropdown.value = SingletonPass<GameSettingManager>.instance.GetInitLanguage();
        verticalSynchronizationToggle.isOn = true;
    }

    /// <summary>
    /// 초기화버튼 클릭 시
    /// </summary>
    private void Initialized()
    {
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
        ReturnSetting();
        // Clears the UI selection so the pressed button does not stay highlighted.
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// The volume values are already in SettingData from the live handlers, so only language and
    /// vsync are copied here before SaveSetting is called.
    /// </summary>
    private void ApplySetting()
    {
        AudioController.PlaySound(AudioController.Sounds.uiMetalTap);
        ScreenApply();
        SingletonPass<GameSettingManager>.instance.SaveSetting();

        // startMenu picks the exit path: back to the settings menu when set, otherwise the whole
        // canvas closes and the time scale is restored.
        if(settingManager.startMenu)
        {
            settingManager.OpenMenu();
            return;
        }

        settingManager.CloseSetting();
    }

    /// <summary>
    /// 취소 시 음량 설정을 이전 값으로 되돌림
    /// </summary>
    private void VolumeCancel()
    {
        SingletonPass<GameSettingManager>.instance.SettingData.volumeToggleIsOn = preVolumeToggle;
        SingletonPass<GameSettingManager>.instance.SettingData.volumeValue = preVolumeValue;

        SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeToggleIsOn = preBackgroundVolumeToggle;
        SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeValue = preBackgroundVolumeValue;

        SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeToggleIsOn = preEffectVolumeToggle;
        SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeValue = preEffectVolumeValue;

        SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeToggleIsOn = preButtonVolumeToggle;
        SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeValue = preButtonVolumeValue;

        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Copies the dropdown index and the vsync toggle into SettingData and lets SetScreenSetting
    /// apply them.
    /// </summary>
    private void ScreenApply()
    {
        SingletonPass<GameSettingManager>.instance.SettingData.languageDropdownValue = languageDropdown.value;
        SingletonPass<GameSettingManager>.instance.SettingData.verticalSynchronizationToggleIsOn = verticalSynchronizationToggle.isOn;
        SingletonPass<GameSettingManager>.instance.SetScreenSetting();
        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// 취소버튼 클릭 시
    /// </summary>
    private void OnClickCancelButton()
    {
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
        VolumeCancel();

        if(settingManager.startMenu)
        {
            settingManager.OpenMenu();
            return;
        }

        settingManager.CloseSetting();
    }

    /// <summary>
    /// Muting stores the current level in tempVolumeValue before the slider is zeroed, and unmuting
    /// puts that level back. The slider change fires OnValueChangedVolumeSlider, which writes the
    /// level. For example, at level 0.6 muting gives temp 0.6 and volumeValue 0, and unmuting gives
    /// slider 0.6 and volumeValue 0.6.
    /// </summary>
    private void OnValueChangedVolumeToggle(bool isOn)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
        if (isOn)
        {
            tempVolumeValue = SingletonPass<GameSettingManager>.instance.SettingData.volumeValue;
            volumeSlider.value = 0;
        }
        else
        {
            volumeSlider.value = tempVolumeValue;
        }
        SingletonPass<GameSettingManager>.instance.SettingData.volumeToggleIsOn = isOn;

        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// A value of 0 mutes and any other value unmutes. The toggle flips before volumeValue is
    /// written, so the mute handler still copies the previous level: dragging from 0.1 to 0 stores
    /// 0.1 in temp.
    /// </summary>
    private void OnValueChangedVolumeSlider(float value)
    {
        if (value == 0)
        {
            volumeToggle.isOn = true;
        }
        else if (volumeToggle.isOn)
        {
            volumeToggle.isOn = false;
        }

        SingletonPass<GameSettingManager>.instance.SettingData.volumeValue = value;
        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Same mute-and-restore flow as the master volume toggle, here for the background channel.
    /// </summary>
    private void OnValueChangedBackgroundVolumeToggle(bool isOn)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
        if (isOn)
        {
            tempBackgroundVolumeValue = SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeValue;
            backgroundVolumeSlider.value = 0;
        }
        else
        {
            backgroundVolumeSlider.value = tempBackgroundVolumeValue;
        }
        SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeToggleIsOn = isOn;

        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Same sync as the master slider, for the background channel.
    /// </summary>
    private void OnValueChangedBackgroundVolumeSlider(float value)
    {
        if (value == 0)
        {
            backgroundVolumeToggle.isOn = true;
        }
        else if (backgroundVolumeToggle.isOn)
        {
            backgroundVolumeToggle.isOn = false;
        }

        SingletonPass<GameSettingManager>.instance.SettingData.backgroundVolumeValue = value;
        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Same mute-and-restore flow, for the effect channel.
    /// </summary>
    private void OnValueChangedEffectVolumeToggle(bool isOn)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
        if (isOn)
        {
            tempEffectVolumeValue = SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeValue;
            effectVolumeSlider.value = 0;
        }
        else
        {
            effectVolumeSlider.value = tempEffectVolumeValue;
        }
        SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeToggleIsOn = isOn;
        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Same sync as the master slider, for the effect channel.
    /// </summary>
    private void OnValueChangedEffectVolumeSlider(float value)
    {
        if (value == 0)
        {
            effectVolumeToggle.isOn = true;
        }
        else if (effectVolumeToggle.isOn)
        {
            effectVolumeToggle.isOn = false;
        }

        SingletonPass<GameSettingManager>.instance.SettingData.effectVolumeValue = value;
        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Same mute-and-restore flow, for the button channel.
    /// </summary>
    private void OnValueChangedButtonVolumeToggle(bool isOn)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
        if (isOn)
        {
            tempButtonVolumeValue = SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeValue;
            buttonVolumeSlider.value = 0;
        }
        else
        {
            buttonVolumeSlider.value = tempButtonVolumeValue;
        }
        SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeToggleIsOn = isOn;
        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Same sync as the master slider, for the button channel.
    /// </summary>
    private void OnValueChangedButtonVolumeSlider(float value)
    {
        if (value == 0)
        {
            buttonVolumeToggle.isOn = true;
        }
        else if (buttonVolumeToggle.isOn)
        {
            buttonVolumeToggle.isOn = false;
        }

        SingletonPass<GameSettingManager>.instance.SettingData.buttonVolumeValue = value;
        SingletonPass<GameSettingManager>.instance.SetSoundSetting();
    }

    /// <summary>
    /// Only plays a tap sound; the chosen index is stored and applied by ScreenApply when Apply is
    /// pressed.
    /// </summary>
    private void OnValueChangedLanguageDropdown(int index)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
    }

    /// <summary>
    /// Only plays a tap sound; the toggle state is applied by ScreenApply.
    /// </summary>
    private void OnValueChangedVerticalSyncToggle(bool isOn)
    {
        AudioController.PlaySound(AudioController.Sounds.uiTap);
    }
}
