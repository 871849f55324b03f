/*
 * Sets up a mystery event scene. Awake picks the event, and Start switches to the mystery event
 * music. Other components read the chosen event and relic manager from here and share the last
 * acquired relic and two deck lists. EndGame handles a failed run by logging analytics, unlocking
 * two achievements and showing the result panel in its fail state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MysteryEventManager : MonoBehaviour
{
    [SerializeField] private RelicManager relicMgr;
    [SerializeField] private UIMysteryEventPanel uiMysteryEventPanel;
    [SerializeField] private UIBattleResultPanel uiBattleResultPanel;
    [SerializeField] private MysteryEventSO selectedMysteryEventSO; 
    [SerializeField] private MysteryEventSO testMysteryEventSO;
    public MysteryEventSO SelectedMysteryEventSO
    {
        get
        {
            return selectedMysteryEventSO;
        }
    }
    /// <summary>
    /// 마지막으로 획득한 유물 SO
    /// </summary>
    public RelicSO LastAcquiredRelicSO {get;set;} = null;

    public List<DeckData> selectedDeckList = new List<DeckData>();
    public List<DeckData> lastRerollBeforeDeck = new List<DeckData>();

    public RelicManager RelicMgr => relicMgr;

    void Awake()
    {
        // Assigning a test event in the Inspector bypasses the random pick, so that specific event
        // always loads. Because this runs in Awake, components that read SelectedMysteryEventSO in
        // their Start already see the chosen event.
        if (testMysteryEventSO == null)
        {
            StageSO currentStageSO = SingletonPass<GameDataManager>.instance.currentStageSO;
            // The selector receives the relic manager, presumably so that relic-dependent
            // conditions can filter the candidate events.
            selectedMysteryEventSO = MysteryEventSelector.GetRandomEvent(currentStageSO, relicMgr);
        }
        else
        {
            selectedMysteryEventSO = testMysteryEventSO;
        }
    }

    void Start()
    {
        // The current track is released before the mystery track starts, so only the event music
        // plays.
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.mysteryEventMusic, 1f);
    }

    public void EndGame()
    {
        //UGS 로그 추가
        SingletonPass<UGSAnalyticsManager>.instance.RecordLog_FinishedStage(eResultType.Fail,
            SingletonPass<GameDataManager>.instance.stageProgressData, 
            SingletonPass<GameDataManager>.instance.currentNode, eEnemyGroup.None, -1);
        SteamAchievements.Unlock(eAchievement.Battle_Death_14);
        SteamAchievements.Unlock(eAchievement.Battle_Event_11);
        // The result type is set before the panel is activated, so the panel is already in its
        // fail state when it first shows.
        uiBattleResultPanel.SetBRPType(eResultType.Fail);
        uiBattleResultPanel.gameObject.SetActive(true);
    }
}
