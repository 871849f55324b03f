/*
 * Wires the assigned button so that a click plays the double-tap UI sound and asks
 * GameSettingManager to open its settings menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingButton : MonoBehaviour
{
    [SerializeField] private Button settingBtn;

    private void Start()
    {
        settingBtn.onClick.AddListener(OnClickSettingButton);
    }

    private void OnClickSettingButton()
    {
        AudioController.PlaySound(AudioController.Sounds.uiDoubleTap);
        SingletonPass<GameSettingManager>.instance.OpenSettingMenu();
    }
}
