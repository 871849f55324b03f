/*
 * Handles the pause-menu buttons. Continue and the background button close the settings, and two
 * other buttons open the settings panel or the codex. Restart logs the run and drops its stage
 * progress, while Main saves the map. Both of those clear the map save, set how the title should
 * open, start a fade to the title scene, and then close the settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingMenu : MonoBehaviour
{
    [SerializeField] private SettingManager settingManager;
    [SerializeField] private UICodexPanel uiCodexPanel;

    [SerializeField] private Button continueBtn;
    [SerializeField] private Button settingBtn;
    [SerializeField] private Button compendiumButton;
    [SerializeField] private Button restartBtn;
    [SerializeField] private Button mainBtn;
    [SerializeField] private Button saveAndExitBtn;
    [SerializeField] private Button backgroundBtn;

    private void Start()
    {
        continueBtn.onClick.AddListener(OnClickContinue);
        settingBtn.onClick.AddListener(OnClickSetting);
        compendiumButton.onClick.AddListener(OnClickCompendium);
        restartBtn.onClick.AddListener(OnClickRestart);
        mainBtn.onClick.AddListener(OnClickMain);
        saveAndExitBtn.onClick.AddListener(OnClickSaveAndExit);
        backgroundBtn.onClick.AddListener(OnClickContinue);
    }

    private void OnClickContinue()
    {
        // Both the continue button and the background button route here; clicks are ignored once
        // this menu object is inactive.
        if(gameObject.activeSelf)
            settingManager.CloseSetting();
    }

    private void OnClickSetting()
    {
        settingManager.OpenSettingPanel();
    }

    private void OnClickCompendium()
    {
        uiCodexPanel.OpenPanel();
    }

    private void OnClickRestart()
    {
        GameDataManager gameDataManager = SingletonPass<GameDataManager>.instance;
        // Falls back to enum value 0 when BattleSystem.instance is absent.
        eEnemyGroup prevEnemyGroup = BattleSystem.instance ? BattleSystem.instance.EnemyGroup : 0;

        // The result is logged first because the stage progress and map save it reads are
        // discarded just below.
        SingletonPass<UGSAnalyticsManager>.instance.RecordLog_FinishedStage(
            eResultType.Restart
            , gameDataManager.stageProgressData
            , gameDataManager.currentNode
            , prevEnemyGroup
            , gameDataManager.mapDataSave.preEnemyIndex);

        SingletonPass<GameDataManager>.instance.RemoveStageProgressData(SingletonPass<GameDataManager>.instance.GameSlot);
        SingletonPass<GameDataManager>.instance.returnTitleType = eReturnTitleType.Character;
        SingletonPass<GameDataManager>.instance.mapDataSave = null;

        // This call only starts the fade coroutine. The fade advances with Time.deltaTime, which
        // stays zero while the time scale is 0, so the CloseSetting call below is what lets the
        // screen actually fade.
        FadeSceneManager.Instance.LoadSceneWithFade(
            sceneName: "00_Title",
            fadeOut: -1f,
            fadeIn: -1f,
            mode: UnityEngine.SceneManagement.LoadSceneMode.Single,
            beforeActivate: null
        );

        settingManager.CloseSetting();
    }

    private void OnClickMain()
    {
        SingletonPass<GameDataManager>.instance.LoadSlotData();
        // SaveMap runs before mapDataSave is set to null, so it still sees the current map.
        SingletonPass<GameDataManager>.instance.SaveMap();
        SingletonPass<GameDataManager>.instance.returnTitleType = eReturnTitleType.Title;
        SingletonPass<GameDataManager>.instance.mapDataSave = null;

        FadeSceneManager.Instance.LoadSceneWithFade(
            sceneName: "00_Title",
            fadeOut: -1f,
            fadeIn: -1f,
            mode: UnityEngine.SceneManagement.LoadSceneMode.Single,
            beforeActivate: null
        );

        settingManager.CloseSetting();
    }

    private void OnClickSaveAndExit()
    {
        SingletonPass<GameDataManager>.instance.SaveMap();
        Application.Quit();
    }
}
