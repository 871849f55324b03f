/*
 * Sets up a treasure room and handles the relic it awards. Awake builds the pool of relics the
 * player does not own, leaves for the upgrade room when that pool is empty, sorts the pool by
 * rarity, picks a chest size from floor-based odds, and enables one mini-game panel, reusing a
 * saved choice. The mini-game reads RelicList and SelectRelicProbability, then calls GetRelic and
 * OpenResult with its pick. GetRelic records the relic and, for scroll-granting effects, prepares
 * deck lists, which the OK button later shows before returning to the map.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TreasureRoomManager : MonoBehaviour
{
    [SerializeField]
    private RelicManager _relicMgr;

    [Header("Game")]
    [SerializeField]
    private List<GameObject> _treasureGamePanelList = new List<GameObject>();

    [Header("Result")]
    [SerializeField]
    private TreasureRewardPanel _resultPanel;
    [SerializeField]
    private TreasureRewardItem _relicItem;
    [SerializeField]
    private Button _okBtn;
    [SerializeField]
    private UIResultDeckListPanel _resultDeckPanel;

    private RuntimeRelic _acquiredRuntimeRelic;
    private List<DeckData> _gainedDecksToShow = new List<DeckData>();
    private List<DeckData> _upgradedDecksToShow = new List<DeckData>();

    private List<RelicSO> _relicList = new List<RelicSO>();
    private List<RelicSO> commonList = new List<RelicSO>();
    private List<RelicSO> uncommonList = new List<RelicSO>();
    private List<RelicSO> rareList = new List<RelicSO>();
    /// <summary>
    /// Chest size odds per floor index 0 to 2: small and medium come from these lists and large
    /// takes the rest, so floor 0 gives 65 small, 30 medium and 5 large out of 100.
    /// </summary>
    private List<float> _smallTreasureProbability = new List<float>() { 65, 50, 30 };
    private List<float> _mediumTreasureProbability = new List<float>() { 30, 40, 50 };
    /// <summary>
    /// Rarity weights in the order Common, Uncommon, Rare, each set summing to 100; the chosen set
    /// is copied into _selectRelicProbability.
    /// </summary>
    private List<int> _smallTreasureRelicProbability = new List<int>() { 74, 25, 1 };
    private List<int> _mediumTreasureRelicProbability = new List<int>() { 35, 45, 20 };
    private List<int> _largeTreasureRelicProbability = new List<int>() { 0, 60, 40 };
    /// <summary>
    /// Filled once in Awake and read by the mini-game as cumulative thresholds.
    /// </summary>
    private List<int> _selectRelicProbability = new List<int>();

    public List<RelicSO> RelicList => _relicList;
    public List<RelicSO> CommonList => commonList;
    public List<RelicSO> UncommonList => uncommonList;
    public List<RelicSO> RareList => rareList;
    public List<int> SelectRelicProbability => _selectRelicProbability;

    private void Awake()
    {
        int currentFloor = SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor;
        int ran = UnityEngine.Random.Range(0, 100);

        _relicList.Clear();
        _relicList.AddRange(SingletonPass<GameDataManager>.instance.RelicSOList);

        // Owned relics are removed so the room can only offer relics the player lacks.
        if (SingletonPass<GameDataManager>.instance.OwnedRelics != null && SingletonPass<GameDataManager>.instance.OwnedRelics.Count != 0)
        {
            foreach (RelicSO relic in SingletonPass<GameDataManager>.instance.OwnedRelics)
            {
                if (_relicList.Contains(relic))
                {
                    _relicList.Remove(relic);
                }
            }
        }
        // With no relic left to offer the room is skipped, and none of the setup below runs.
        if(_relicList.Count == 0)
        {
            FadeSceneManager.Instance.LoadSceneWithFade("06_UpgradeRoom");
            return;
        }

        commonList = _relicList.FindAll(x => x.Rarity == eObjectRarity.Common);
        uncommonList = _relicList.FindAll(x => x.Rarity == eObjectRarity.Uncommon);
        rareList = _relicList.FindAll(x => x.Rarity == eObjectRarity.Rare);

        // currentFloor indexes the three-entry lists, so it must be 0, 1 or 2. On floor 1, ran
        // 0-49 gives small, 50-89 medium and 90-99 large.
        if (ran < _smallTreasureProbability[currentFloor])
        {
            _selectRelicProbability.AddRange(_smallTreasureRelicProbability);
        }
        else if (ran < _smallTreasureProbability[currentFloor] + _mediumTreasureProbability[currentFloor])
        {
            _selectRelicProbability.AddRange(_mediumTreasureRelicProbability);
        }
        else
        {
            _selectRelicProbability.AddRange(_largeTreasureRelicProbability);
        }

        // preEnemyIndex of -1 means no game has been picked yet; the pick is stored in mapDataSave
        // so a later Awake with that value shows the same mini-game. Only the first three panels
        // can be chosen.
        if (SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex == -1)
        {
            int index = UnityEngine.Random.Range(0, 3);
            _treasureGamePanelList[index].SetActive(true);
            SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
        }
        else
        {
            _treasureGamePanelList[SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex].SetActive(true);
        }

        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
        _okBtn.onClick.AddListener(OnClickOkButton);
    }

    private void Start()
    {
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.treasureRoomMusic, 0.5f);
    }

    /// <summary>
    /// Moves the weight of any rarity with no relics left onto one that has some, so the total
    /// stays 100. A small chest's 74, 25, 1 with no commons becomes 0, 99, 1; with no uncommons as
    /// well, the 99 then moves to rare, giving 0, 0, 100.
    /// </summary>
    public void RarityProbabilityRedistribution()
    {
        if (commonList.Count == 0)
        {
            _selectRelicProbability[1] += _selectRelicProbability[0];
            _selectRelicProbability[0] = 0;
        }
        if (uncommonList.Count == 0)
        {
            if (commonList.Count == 0)
            {
                _selectRelicProbability[2] += _selectRelicProbability[1];
                _selectRelicProbability[1] = 0;
            }
            else if (_selectRelicProbability[0] == 0 && rareList.Count != 0)
            {
                // Commons remain but carry no weight, as in a large chest's 0, 60, 40, so the
                // uncommon weight goes to rare, giving 0, 0, 100.
                _selectRelicProbability[2] += _selectRelicProbability[1];
                _selectRelicProbability[1] = 0;
            }
            else
            {
                _selectRelicProbability[0] += _selectRelicProbability[1];
                _selectRelicProbability[1] = 0;
            }
        }
        // Rare weight goes to uncommon when any uncommons are left, otherwise to common.
        if (rareList.Count == 0)
        {
            if (uncommonList.Count == 0)
            {
                _selectRelicProbability[0] += _selectRelicProbability[2];
                _selectRelicProbability[2] = 0;
            }
            else
            {
                _selectRelicProbability[1] += _selectRelicProbability[2];
                _selectRelicProbability[2] = 0;
            }
        }
    }

    public void GetRelic(RelicSO relic)
    {
        ProcessRelicAcquisition(relic);
    }

    private void ProcessRelicAcquisition(RelicSO relic)
    {
        // The runtime relic is kept so the OK button can tell whether a relic was granted and
        // which effect it has.
        _acquiredRuntimeRelic = _relicMgr.AcquireRelic(relic);
        SingletonPass<GameDataManager>.instance.AddRelic(relic);
        StageProgressData stageData = SingletonPass<GameDataManager>.instance.stageProgressData;

        GainAndUpgradeScrollsEffect gainUpgradeEffect = relic.Effect as GainAndUpgradeScrollsEffect;
        if (gainUpgradeEffect != null)
        {
            List<DeckData> tempGainedDecks = new List<DeckData>();
            List<ScrollSO> availableScrolls = SingletonPass<GameDataManager>.instance.ScrollSOList;
            // Each gained scroll is drawn at random from all scrolls, so the same scroll can be
            // added more than once.
            for (int i = 0; i < gainUpgradeEffect.ScrollsToGain; i++)
            {
                tempGainedDecks.Add(SingletonPass<GameDataManager>.instance.AddDeck(availableScrolls[UnityEngine.Random.Range(0, availableScrolls.Count)]));
            }

            // Sorting by Random.value shuffles the upgradable decks; Take returns up to
            // ScrollsToUpgrade of them, fewer if not enough can upgrade.
            List<DeckData> tempUpgradedDecks = SingletonPass<GameDataManager>.instance.PlayerDeck.DeckList
                .Where(deck => deck.CanUpgrade)
                .OrderBy(x => UnityEngine.Random.value)
                .Take(gainUpgradeEffect.ScrollsToUpgrade)
                .ToList();

            foreach (DeckData deck in tempUpgradedDecks)
            {
                deck.Upgrade();
            }

            // Kept for ShowRelicDeckResults; for other effects these stay at their initial empty
            // lists.
            _gainedDecksToShow = tempGainedDecks;
            _upgradedDecksToShow = tempUpgradedDecks;
        }

        // Deck, stage progress and player stats are saved here, before the result is shown.
        SingletonPass<GameDataManager>.instance.SetSaveDeckData();
        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
        SingletonPass<GameDataManager>.instance.SavePlayerStat();
    }

    public void OpenResult(RelicSO relic)
    {
        // The row is filled before the panel is activated, since activation starts the panel's
        // reveal animation.
        _relicItem.SetOwnedRelic(relic);
        _resultPanel.gameObject.SetActive(true);
    }

    private void OnClickOkButton()
    {
        // No relic was granted, so there is nothing more to show.
        if (_acquiredRuntimeRelic == null)
        {
            FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
            return;
        }

        // Hidden so it cannot be pressed again while the follow-up runs.
        _okBtn.gameObject.SetActive(false);

        if (_acquiredRuntimeRelic.Effect is GainAndUpgradeScrollsEffect)
        {
            _resultPanel.gameObject.SetActive(false);
            ShowRelicDeckResults();
        }
        else
        {
            ReturnToMap();
        }
    }

    private void ShowRelicDeckResults()
    {
        // Union drops a deck that appears in both lists, so it is shown only once.
        List<DeckData> displayList = _gainedDecksToShow.Union(_upgradedDecksToShow).ToList();
        _resultDeckPanel.ShowSpecialSequence(displayList, () =>
        {
            _resultDeckPanel.Hide();
            ReturnToMap();
        });
    }

    private void ReturnToMap()
    {
        // Progress and stats are saved again before the map scene loads.
        SingletonPass<GameDataManager>.instance.SaveStageProgressData();
        SingletonPass<GameDataManager>.instance.SavePlayerStat();
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }
}
