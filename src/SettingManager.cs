/*
 * Enabling this object stores the current time scale and pauses the game. CloseSetting hides the
 * settings canvas and puts the stored scale back. OpenMenu and OpenSettingPanel swap between the
 * menu and the PC panel.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour
{
    [SerializeField] private GameObject settingCanvas;
    [SerializeField] private GameObject settingMenu;
    [SerializeField] private GameObject settingPC;
    [SerializeField] private GameObject settingMobile;

    public bool startMenu = true;

    void Start()
    {
        Application.runInBackground = true;
    }

    /// <summary>
    /// Time stays paused until CloseSetting restores the scale saved here.
    /// </summary>
    private void OnEnable()
    {
        SingletonPass<GameDataManager>.instance.CurrentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        UIPanelEventsController.RaisePanelOpened();
    }

    public void OpenMenu()
    {
        settingMenu.SetActive(true);
        settingPC.SetActive(false);
        settingMobile.SetActive(false);
    }

    public void CloseSetting()
    {
        settingCanvas.SetActive(false);

        Time.timeScale = SingletonPass<GameDataManager>.instance.CurrentTimeScale;
        UIPanelEventsController.RaisePanelClosed();
    }

    public void OpenSettingPanel()
    {
        settingMenu.SetActive(false);
        settingPC.SetActive(true);
    }
}
