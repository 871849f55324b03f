/*
 * Holds the game's asset catalogs and all save data in one singleton: serialized lists of scrolls,
 * relics, characters and quests, plus per-slot save records. On Start it sets up audio and
 * display, then Init waits for Steam, loads public and slot saves, raises OnCompletedInit and
 * opens the title scene. Slot data (collections, character exp, shield stacks) and stage progress
 * (the current run) live in two dictionaries keyed by slot number, and the slotsaveData and
 * stageProgressData properties read the entry for _gameSlot. Run state exists twice: as live
 * objects (PlayerDeck, ownedRelics, presentedRelics) and as ID lists inside StageProgressData. The
 * SetLoad methods rebuild the objects from the IDs, and the SetSave methods write them back before
 * SaveStageProgressData persists them through SaveService.
 */
using DG.Tweening;
using Map;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameDataManager : SingletonPass<GameDataManager>
{
    [Header("베이스 부적")]
    [SerializeField] List<ScrollSO> baseScrollSOList = new List<ScrollSO>();
    [Header("부적 목록")]
    [SerializeField] List<ScrollSO> scrollSOList = new List<ScrollSO>();
    [Header("잠금 부적 목록")]
    [SerializeField] List<ScrollSO> scrollSOLockList = new List<ScrollSO>();
    [Header("저주 부적")]
    [SerializeField] List<ScrollSO> cursesScrollSOList = new List<ScrollSO>();

    [Header("유물 목록")]
    [SerializeField] List<RelicSO> baseRelicSOList = new List<RelicSO>();
    [Header("유물 목록")]
    [SerializeField] List<RelicSO> relicSOList = new List<RelicSO>();
    [Header("잠금 유물 목록")]
    [SerializeField] List<RelicSO> relicSOLockList = new List<RelicSO>();
    [Header("미지이벤트 도전 유물 목록")]
    [SerializeField] List<TemporaryRelicSO> relicSOMysteryEventChallengeList = new List<TemporaryRelicSO>();
    [Header("미지이벤트 보상 유물 목록")]
    [SerializeField] List<TemporaryRelicSO> relicSOMysteryEventRewardList = new List<TemporaryRelicSO>();
    [Header("<오디오>")]
	[SerializeField]
	private AudioSettings _audioSettings;

	[Header("<(디)버프 아이콘>")]
	[SerializeField] private BuffDatabaseSO buffDatabaseSO;

	[Header("캐릭터 필요 경험치")]
	[SerializeField] List<int> levelNeedExp = new List<int>();

    [Header("경험치 퀘스트 목록")]
    [SerializeField] List<QuestSO> questSOList = new List<QuestSO>();

    /// <summary>
    /// Adds the "Demo_" prefix to every save key built by GetSaveKey, so demo saves and full-game
    /// saves use separate keys.
    /// </summary>
    [Header("<게임 고유 데이터>"), Header("데모"), SerializeField]
	private bool isDemo;
    /// <summary>
    /// When true, GetSaveKey adds "Stove_" after any "Demo_" prefix.
    /// </summary>
    private bool isStove;
    private float currentTimeScale = 1f;
	
    /// <summary>
    /// Raised once by Init after the public and slot saves have been requested, just before the
    /// title scene is loaded.
    /// </summary>
    public static event Action OnCompletedInit;

    #region 프로퍼티
    public bool IsDemo => isDemo;
    public PublicSaveData PublicData => _publicData;
    public Dictionary<int, SlotSaveData> SlotsaveDataList => _slotsaveDataList;
    public Dictionary<int, StageProgressData> StageProgressDataList => _stageProgressDataList;
    /// <summary>
    /// Indexes the dictionary by _gameSlot, so it throws KeyNotFoundException until SelectGameSlot
    /// has created or found slot data for that slot.
    /// </summary>
    public SlotSaveData slotsaveData => _slotsaveDataList[_gameSlot];
    /// <summary>
    /// Needs a run to exist for _gameSlot, either loaded by LoadStageProgressData or made by
    /// CreateStageProgressData; otherwise the dictionary indexer throws.
    /// </summary>
    public StageProgressData stageProgressData => _stageProgressDataList[_gameSlot];
    public SaveDataVersionCheck SaveDataCheck => _saveDataCheck;

    public void ResetScrollRareRate()
    {
        stageProgressData.scrollRareBonusRate = 0f;
    }

	public int GameSlot { get { return _gameSlot; } }
    public PlayerCharacterSO CurrentCharacterSO => curCharacterSO;
    public Stats PlayerDefaultStats => CurrentCharacterSO.Stats;
    public IReadOnlyList<PlayerCharacterSO> CharacterSOs => characterSOs;
    /// <summary>
    /// Returns null and logs an error for an index outside characterSOs; otherwise returns the
    /// asset's Clone() result cast to PlayerCharacterSO.
    /// </summary>
    public PlayerCharacterSO GetCharacterSoClone(int index)
    {
        if (index < 0 || index >= characterSOs.Length)
        {
            Debug.LogError($"Invalid character index: {index}");
            return null;
        }
        return characterSOs[index].Clone() as PlayerCharacterSO;
    }

    public FloorSO FloorSO => _floorSO;

    public List<ScrollSO> BaseScrollSOList => baseScrollSOList;
    /// <summary>
    /// Builds a new list on each read, so changes to the returned list do not affect the catalogs.
    /// </summary>
    public List<ScrollSO> ScrollSOList => UnlockDecksList();
    public List<ScrollSO> ScrollSOAllList => ALLDecksList();
    public List<ScrollSO> CursesScrollSOList => cursesScrollSOList;

    public List<RelicSO> PresentedRelics => presentedRelics;
    public List<RelicSO> RelicSOList => UnlockRelicsList();
    public List<RelicSO> RelicSOAllList => ALLRelicsList();
    public List<RelicSO> OwnedRelics => ownedRelics;
    public List<TemporaryRelicSO> RelicSOMysteryEventRewardList => relicSOMysteryEventRewardList;
    public List<TemporaryRelicSO> RelicSOMysteryEventChallengeList => relicSOMysteryEventChallengeList;
    public List<int> LevelNeedExp => levelNeedExp;
    public List<QuestSO> QuestSOList => questSOList;
    public AbyssManager AbyssLevelManager => abyssLevelManager;

    public DescriptionManager DescManager => _descManager;
    #endregion

    /// <summary>
    /// The deck currently being run; only stored here and set by other code.
    /// </summary>
    [field: Header("<런타임 정보>"), HideInInspector]
    public DeckData CurrentlyExecutingDeck { get; set; }

    /// <summary>
    /// Delegates to the buff database, so the icon depends entirely on that asset's lookup for the
    /// given type.
    /// </summary>
    public BuffIcon GetBuffIcon<T>(T type) => buffDatabaseSO.GetIcon(type);
	#region 싱글톤
	/// <summary>
	/// Only stores the value; nothing shown here applies it to Unity's Time.timeScale.
	/// </summary>
	public float CurrentTimeScale
    {
        get => currentTimeScale;
        set => currentTimeScale = value;
    }

    /// <summary>
    /// Stored inside stageProgressData, so it is saved with the run and reset when a new run is
    /// created.
    /// </summary>
    public int RemoveUseCount
    {
        get => stageProgressData.removeUseCount;
        set => stageProgressData.removeUseCount = value;
    }

    [Header("<설명 창>")]
	[SerializeField]
    private DescriptionManager _descManager;

    private PublicSaveData _publicData;
    private Dictionary<int, SlotSaveData> _slotsaveDataList = new Dictionary<int, SlotSaveData>();
    private Dictionary<int, StageProgressData> _stageProgressDataList = new Dictionary<int, StageProgressData>();
    private SaveDataVersionCheck _saveDataCheck = new SaveDataVersionCheck();
    private PlayerCharacterSO curCharacterSO;
    /// <summary>
    /// Selected slot; every slot-dependent property and save key uses it.
    /// </summary>
    private int _gameSlot;
	
	[SerializeField]
	[Header("스테이지 목록")]
	private FloorSO _floorSO;

	[Header("캐릭터 정보")]
	[SerializeField] private PlayerCharacterSO[] characterSOs;

	// 노드 진입 정보
	[HideInInspector] public NodeType currentNode;
    /// <summary>
    /// Stage asset for the current floor; GetStageData and GetStageBackground read it, and
    /// CreateStageProgressData sets it from _floorSO.
    /// </summary>
    [HideInInspector] public StageSO currentStageSO;
    [HideInInspector] public int currentBossIndex;

    private AbyssManager abyssLevelManager = new AbyssManager();

    #region 지도
    [Header("지도")]
    public PublicMapView publicMapView;
    /// <summary>
    /// In-memory map of the current run; SaveMap skips saving while it is null, and
    /// ProgressRestart, ProgressEnd and a successful map delete reset it.
    /// </summary>
    public Map.Map mapDataSave = null;

    public bool isMapBlock;
    #endregion

    [HideInInspector] public bool isEliteChallenge = false;
    [HideInInspector] public eReturnTitleType returnTitleType;

    /// <summary>
    /// Live deck for the run; SetLoadDeckData and CreateStageProgressData replace it, and
    /// SetSaveDeckData copies it into the save data.
    /// </summary>
    public PlayerDeck PlayerDeck;
    [SerializeField] List<RelicSO> presentedRelics = new List<RelicSO>();
    [SerializeField] List<RelicSO> ownedRelics = new List<RelicSO>();

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Sets 60 fps and keeps the screen awake, subscribes SceneLoaded so the public map closes on
    /// every scene change, then starts Init.
    /// </summary>
    private void Start()
    {
        var _ = new AudioController();
		_.Init(_audioSettings, this.gameObject);

		Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SceneManager.sceneLoaded += SceneLoaded;
        StartCoroutine(Init());
    }

    /// <summary>
    /// Waits up to 8 seconds for Steam, logging a warning on timeout but continuing anyway, so
    /// saves still load without Steam.
    /// </summary>
    public IEnumerator Init()
    {
        yield return CoroutineUtil.WaitUntilOrTimeout(() => SteamManager.Initialized, 8.0f, hasSuccessed =>
        {
            if (!hasSuccessed)
            {
                Debug.LogWarning("SteamManager initialization timed out.");
            }
        });
        SaveService.IsReadySteamCloud();
        
        LoadPublicSaveData();
        LoadSlotData();

        // Waits one frame before raising OnCompletedInit and switching to the title scene.
        yield return null;

        OnCompletedInit?.Invoke();

        Debug.Log("Title 진입");
		FadeSceneManager.Instance.LoadSceneWithFade("00_Title");
    }
    #endregion

    #region SaveKey

    /// <summary>
    /// Keys are built as optional "Demo_", optional "Stove_", then the kind; callers append the
    /// slot number for every kind except Public. For example, a demo build saving progress for slot
    /// 2 gives "Demo_Progress_2".
    /// </summary>
    public string GetSaveKey(SaveKey key)
    {
        string data = "";
        if(isDemo) data += "Demo_";
        if(isStove) data += "Stove_";
        switch (key)
        {
            case SaveKey.Slot:
                data += "Slot_";
                break;
            case SaveKey.Progress:
                data += "Progress_";
                break;
            case SaveKey.Map:
                data += "Map_";
                break;
            case SaveKey.Setting:
                data += "SettingData_";
                break;
            case SaveKey.Public:
                data += "Public";
                break;
            // An unknown key returns an empty string and drops any prefix already built.
            default:
                return "";
        }
        return data;
    }

    #endregion
    #region 진행 관리

    /// <summary>
    /// Rebuilds the deck, owned relics and presented relics from the current slot's saved IDs, then
    /// applies the saved abyss level; the slot's progress must already be loaded.
    /// </summary>
    public void ProgressStart()
    {
        SetLoadDeckData  (GameSlot);
        SetLoadRelicData (GameSlot);

        SetLoadPresentedRelics(GameSlot);

		abyssLevelManager.SetAbyssLevel(stageProgressData.selectLevel);
    }

    /// <summary>
    /// The given abyssLevel is written back after CreateStageProgressData and saved again, so the
    /// new run keeps the chosen level.
    /// </summary>
    public void ProgressRestart(int characterID, int abyssLevel)
    {
        var charaterSo = GetCharacterSoClone(characterID);
        int beforeLevel = abyssLevel;
        SaveService.Delete($"{GetSaveKey(SaveKey.Progress)}{GameSlot}");
        SaveService.Delete($"{GetSaveKey(SaveKey.Map)}{GameSlot}");
        // The entry must be removed first, because CreateStageProgressData uses Dictionary.Add,
        // which throws on an existing key.
        _stageProgressDataList.Remove(GameSlot);
        CreateStageProgressData(charaterSo);
        stageProgressData.selectLevel = beforeLevel;
        this.mapDataSave = null;
        SaveStageProgressData();
    }

    /// <summary>
    /// Deletes the current slot's progress and map saves and drops them from memory; slot data such
    /// as collections and exp is left alone.
    /// </summary>
    public void ProgressEnd()
    {
        SaveService.Delete($"{GetSaveKey(SaveKey.Progress)}{GameSlot}");
        SaveService.Delete($"{GetSaveKey(SaveKey.Map)}{GameSlot}");
        _stageProgressDataList.Remove(GameSlot);
        mapDataSave = null;
    }

    public void SetCharacter(int index)
    {
        curCharacterSO = GetCharacterSoClone(index);
    }

    /// <summary>
    /// A negative hp, including the default -1, keeps the saved current HP. The call also marks the
    /// map node as cleared and resets the pending enemy and random event indexes to -1, so
    /// mapDataSave must be non-null here.
    /// </summary>
    public void SavePlayerStat(int hp = -1)
    {
        if (hp < 0)
        {
            hp = stageProgressData.saveStats.CurrentHp;
        }

        stageProgressData.saveStats.SetCurrentHp(hp);
		mapDataSave.preClearCheck = true;
        mapDataSave.preEnemyIndex = -1;
        mapDataSave.preRandomEventIndex = -1;
    }

    // 노드에서 진입 시 일정 SO 반환용
    public StageEnemyData GetStageData()
    {
        // Fetching stage data also saves both the progress and the map, so re-entering the node
        // after a quit resumes from this point.
        var data = currentStageSO.GetStageData(currentNode);

        SaveStageProgressData();
        SaveMap();

        return data;
    }

    /// <summary>
    /// The background list is read by position: index 1 for node index 1 and the last entry for a
    /// boss. Other nodes pick at random from index 2 up to, but not including, the last; with 5
    /// sprites the pick is 2 or 3.
    /// </summary>
    public Sprite GetStageBackground()
    {
        if (stageProgressData.currentNodeIndex == 1)
            return currentStageSO.BackgroundSpriteList[1];

        if (currentNode == NodeType.Boss)
            return currentStageSO.BackgroundSpriteList[currentStageSO.BackgroundSpriteList.Count - 1];

        return currentStageSO
            .BackgroundSpriteList[UnityEngine.Random.Range(2, currentStageSO.BackgroundSpriteList.Count - 1)];
    }

    /// <summary>
    /// Returns the cumulative exp to reach a level by summing the first level entries; with
    /// levelNeedExp [100, 200, 300], level 2 gives 300. The list needs at least level entries, five
    /// for the default.
    /// </summary>
    public int GetNeedLevelUpExp(int level = 5)
    {
        int exp = 0;
        for (int i = 0; i < level; ++i)
            exp += levelNeedExp[i];
        return exp;
    }
    #endregion

    #region 게임 데이터

    // 보스노드인지 확인하는 함수
    public bool BossCheck()
    {
        // True only when the node entered is a boss node.
        return currentNode is NodeType.Boss;
    }

    // 계산 된 골드값 전부 더하는 개념
    public void AddGold(int amount)
    {
        // A zero amount returns early with no UI notification. Any other amount, including a
        // negative one, is added to both the gold total and the exp quest's gold tally.
        if (amount == 0) return;

        stageProgressData.gold += amount;

        //골드 변경 이벤트 호출
        InfoUIEventDispatcher.NotifyGoldChanged();
		//경험치 퀘스트
		stageProgressData.expQuestData.getGold += amount;
        Debug.Log($"얻은 골드 : {amount} / 보너스 + 얻은 골드:{amount} / 총 골드 : {stageProgressData.gold}");
    }

    // 금화 계산기
    public int GoldRelicBuff(int amount, RelicManager relicMgr)
    {
        // Only computes the bonus and does not change gold. With amount 100 and a relic bonus rate
        // of 0.25, this returns 125.
        float bonusRate = relicMgr.GetGoldBonusRate();
        int modifiedGold = Mathf.RoundToInt(amount * (1f + bonusRate));

        Debug.Log($"25% 추가 유물 계산 : 기존 골드 : {amount} / 보너스 + 얻은 골드:{modifiedGold} / 총 골드 : {stageProgressData.gold}");
        return modifiedGold;
    }

    public void OnOpenPublicMap(bool open)
    {
        publicMapView.gameObject.SetActive(open);
    }

    /// <summary>
    /// Hides the public map after any scene load if it is still open.
    /// </summary>
    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (publicMapView != null && publicMapView.gameObject.activeSelf) OnOpenPublicMap(false);
    }

    /// <summary>
    /// Spends only when the balance covers the amount; spending all of it leaves 0. On failure gold
    /// is unchanged and false is returned.
    /// </summary>
    public bool TrySpendGold(int amount)
    {
        if (stageProgressData.gold >= amount)
        {
            stageProgressData.gold -= amount;
            InfoUIEventDispatcher.NotifyGoldChanged();
            // Spending gold while owning relic ID 21015 sets a once-per-run flag in the progress
            // data.
            if (ownedRelics.Any(r => r.ID == 21015) && stageProgressData.isSpiritIncenseBurnerUsed == false)
            {
				stageProgressData.isSpiritIncenseBurnerUsed = true;
            }
            return true;
        }

		return false;
    }

	public void IncreaseRemoveUseCount()
	{
		stageProgressData.removeUseCount++;
	}

	/// <summary>
	/// Debug helper: unlike AddGold, it has no zero check and does not count toward the exp quest.
	/// </summary>
	public void Cheat_AddGold(int amount = 300)
    {
        stageProgressData.gold += amount;
        Debug.Log($"[치트] 골드 {amount} 추가됨. 현재 골드: {stageProgressData.gold}");
        InfoUIEventDispatcher.NotifyGoldChanged();
    }

    /// <summary>
    /// 불멸의 실드 스택 추가
    /// </summary>
    public void AddImmortalShield(string instanceId, int stackValue)
    {
        // Stacks are keyed by deck instance ID in slot data rather than run data. A missing key
        // starts at 0 before stackValue is added.
        if (!slotsaveData.immortalShieldStackDic.ContainsKey(instanceId))
        {
            slotsaveData.immortalShieldStackDic[instanceId] = 0;
        }
        
        slotsaveData.immortalShieldStackDic[instanceId] += stackValue;
    }

    /// <summary>
    /// 특정 덱의 불멸의 실드 스택 조회
    /// </summary>
    public int GetImmortalShieldStack(string instanceId)
    {
        // TryGetValue leaves stack at 0 when the instance ID is absent, so an unknown deck reports
        // 0 stacks.
        slotsaveData.immortalShieldStackDic.TryGetValue(instanceId, out int stack);
        return stack;
    }

    /// <summary>
    /// 덱 추가 및 저장 데이터 반영
    /// </summary>
    public DeckData AddDeck(ScrollSO scroll, int upgradeLevel = default)
    {
        // Records the new instance ID, scroll ID and upgrade level in the run's saved deck list
        // and marks the scroll as collected; nothing is written to disk here.
        var deckData = PlayerDeck.AddDeck(scroll, upgradeLevel);
        stageProgressData.playerDecks.Add(new SaveDeckData(deckData.InstanceId, scroll.ID, upgradeLevel));
        slotsaveData.SaveCollectionByDeckId(scroll.ID);
        
        return deckData;
    }

    /// <summary>
    /// 덱 제거 시 불멸의 실드 제거
    /// </summary>
    public void RemoveDeck(DeckData deckData)
    {
        // Shield stacks are cleared only when PlayerDeck reports the deck was actually removed.
        bool isRemoved = PlayerDeck.RemoveDeck(deckData);
        if (isRemoved)
            ClearPermanentDataForDeck(deckData);
    }
    

    public void ClearPermanentDataForDeck(DeckData deckData)
    {
        if (slotsaveData.immortalShieldStackDic.ContainsKey(deckData.InstanceId))
        {
            slotsaveData.immortalShieldStackDic.Remove(deckData.InstanceId);
        }
    }

    /// <summary>
    /// Starts with the unlocked scroll catalog and adds each locked scroll whose ID appears in the
    /// run's unlock list, skipping any already present.
    /// </summary>
    List<ScrollSO> UnlockDecksList()
    {
        List<ScrollSO> temp = new List<ScrollSO>();
        temp.AddRange(scrollSOList);
        if (stageProgressData.unlockDeckIDs.Count > 0)
        {
            foreach (var id in stageProgressData.unlockDeckIDs)
            {
                // The same Find runs twice: once for the duplicate check and once for the add.
                if (!temp.Contains(scrollSOLockList.Find(x => x.ID == id)))
                    temp.Add(scrollSOLockList.Find(x => x.ID == id));
            }
        }

        return temp;
    }

    /// <summary>
    /// Combines the regular, locked and curse scrolls; base scrolls are left out, which is why
    /// SetLoadDeckData looks up IDs 10000 and 10001 separately.
    /// </summary>
    List<ScrollSO> ALLDecksList()
    {
        List<ScrollSO> temp = new List<ScrollSO>();
        temp.AddRange(scrollSOList);
        temp.AddRange(scrollSOLockList);
        temp.AddRange(cursesScrollSOList);

        return temp;
    }

    /// <summary>
    /// Same as UnlockDecksList, but for relics, using the run's unlockRelicIDs.
    /// </summary>
    List<RelicSO> UnlockRelicsList()
    {
        List<RelicSO> temp = new List<RelicSO>();
        temp.AddRange(relicSOList);
        if (stageProgressData.unlockRelicIDs.Count > 0)
        {
            foreach (var id in stageProgressData.unlockRelicIDs)
            {
                if (!temp.Contains(relicSOLockList.Find(x => x.ID == id)))
                    temp.Add(relicSOLockList.Find(x => x.ID == id));
            }
        }

        return temp;
    }

    /// <summary>
    /// Combines the regular, locked and base relics and both mystery-event lists, so any saved
    /// relic ID from these sources can be resolved.
    /// </summary>
    List<RelicSO> ALLRelicsList()
    {
        List<RelicSO> temp = new List<RelicSO>();
        temp.AddRange(relicSOList);
        temp.AddRange(relicSOLockList);
        temp.AddRange(baseRelicSOList);
        temp.AddRange(relicSOMysteryEventRewardList);
        temp.AddRange(relicSOMysteryEventChallengeList);

        return temp;
    }
    /// <summary>
    /// Checks the challenge list before the reward list, so an ID found in both returns the
    /// challenge relic; it returns null if neither has it.
    /// </summary>
    public RelicSO GetMysteryEventRelicSO(int id)
    {
       RelicSO result = relicSOMysteryEventChallengeList.FirstOrDefault(r => r.ID == id);
       if (result != null)
        {
            return result;
        }
       result = relicSOMysteryEventRewardList.FirstOrDefault(r => r.ID == id);

       return result;
    }
    /// <summary>
    /// Clears and replaces the live deck, then rebuilds it from saved entries, keeping each saved
    /// instance ID and upgrade level.
    /// </summary>
    void SetLoadDeckData(int slot)
    {
        PlayerDeck?.Clear();
        PlayerDeck = new PlayerDeck();

        // Loops over a copy, because entries whose scroll no longer exists are removed from the
        // saved list during the loop.
        var saveDeckList = new List<SaveDeckData>();
        saveDeckList.AddRange(StageProgressDataList[slot].playerDecks);
        foreach (var deckData in saveDeckList)
        {
            ScrollSO findScroll;
            // IDs 10000 and 10001 are looked up only in baseScrollSOList, since ScrollSOAllList
            // does not include base scrolls.
            if (deckData.id == 10000 || deckData.id == 10001)
            {
                findScroll = baseScrollSOList.Find(x => x.ID == deckData.id);
            }
            else
            {
                findScroll = ScrollSOAllList.Find(x => x.ID == deckData.id);
            }

            if (findScroll == null)
            {
                StageProgressDataList[slot].playerDecks.Remove(deckData);
                continue;
            }
            PlayerDeck.AddDeck(findScroll, deckData.upgradeLevel, deckData.instanceId);
        }
        // Writes the pruned deck list and the current slot's data to disk; this relies on slot
        // being the selected _gameSlot.
        SaveStageProgressData();
    }

    // 인게임 덱 리스트를 바탕으로 스테이지 데이터의 덱 리스트 Set
    public void SetSaveDeckData()
    {
        // Replaces the saved deck list with the live deck and marks each scroll as collected; it
        // does not write to disk itself.
        stageProgressData.playerDecks = new List<SaveDeckData>();
        foreach (var deck in PlayerDeck.DeckList)
        {
            stageProgressData.playerDecks.Add(new SaveDeckData(deck.InstanceId, deck.SO.ID, deck.UpgradeLevel));
            slotsaveData.SaveCollectionByDeckId(deck.SO.ID);
        }
    }

    /// <summary>
    /// A relic already owned (same reference) is ignored, so its ID is never stored twice.
    /// </summary>
    public void AddRelic(RelicSO relic)
    {
        if (!ownedRelics.Contains(relic))
        {
            ownedRelics.Add(relic);
            stageProgressData.ownedRelicIDs.Add(relic.ID);
            slotsaveData.SaveCollectionByRelicId(relic.ID);
        }
    }

    /// <summary>
    /// Rebuilds the saved relic IDs from ownedRelics and marks each one as collected.
    /// </summary>
    void SetSaveRelicData()
    {
        stageProgressData.ownedRelicIDs.Clear();
        foreach (var relic in ownedRelics)
        {
            stageProgressData.ownedRelicIDs.Add(relic.ID);
            slotsaveData.SaveCollectionByRelicId(relic.ID);
        }
    }

    /// <summary>
    /// Replaces ownedRelics with the assets found for the saved IDs; an ID with no matching asset
    /// is removed from the saved list.
    /// </summary>
    void SetLoadRelicData(int slot)
    {
        ownedRelics = new List<RelicSO>();
        var saveRelicList = new List<int>();
        // Copied for the same reason as the deck list: the saved list changes while the loop runs.
        saveRelicList.AddRange(StageProgressDataList[slot].ownedRelicIDs);
        foreach (var relicID in saveRelicList)
        {
            var findRelic = RelicSOAllList.Find(r => r.ID == relicID);
            if (findRelic == null)
            {
                StageProgressDataList[slot].ownedRelicIDs.Remove(relicID);
                continue;
            }
            ownedRelics.Add(findRelic);
        }
    }

    void SetSavePresentedRelics()
    {
        stageProgressData.presentedRelicIDs.Clear();
        foreach (var relic in presentedRelics)
        {
            stageProgressData.presentedRelicIDs.Add(relic.ID);
        }
    }

    /// <summary>
    /// Unknown IDs are skipped but stay in the saved list until SetSavePresentedRelics rewrites it
    /// from presentedRelics.
    /// </summary>
    void SetLoadPresentedRelics(int slot)
    {
        presentedRelics = new List<RelicSO>();
        foreach (var id in StageProgressDataList[slot].presentedRelicIDs)
        {
            var findRelic = RelicSOAllList.Find(r => r.ID == id);
            if (findRelic != null)
            {
                presentedRelics.Add(findRelic);
            }
        }
    }
    #endregion

    #region  SaveKey에 따른 Save/Load

    /// <summary>
    /// Creates and saves empty slot data the first time a slot is selected, which makes
    /// slotsaveData readable afterwards.
    /// </summary>
    public void SelectGameSlot(int slot)
    {
        _gameSlot = slot;
        if (!_slotsaveDataList.ContainsKey(_gameSlot))
            CreateSlotData();
    }

    public void SavePublicSaveData()
    {
        SaveService.Save(GetSaveKey(SaveKey.Public), _publicData);
    }

    /// <summary>
    /// A loaded record is passed through the version check; if loading fails, fresh defaults are
    /// created and saved at once.
    /// </summary>
    public void LoadPublicSaveData()
    {
        SaveService.Load(GetSaveKey(SaveKey.Public), (bool ok, PublicSaveData data) =>
        {
            if (ok)
            {
                data = _saveDataCheck.CheckPublicSaveData(data);
                _publicData = data;
            }
            else
            {
                _publicData = new PublicSaveData();
                _publicData.InitData();
                SavePublicSaveData();
            }
        });
    }

    /// <summary>
    /// Uses Dictionary.Add, so it throws if the slot already has data; SelectGameSlot checks the
    /// key before calling it.
    /// </summary>
    public void CreateSlotData()
    {
        SlotSaveData newData = new SlotSaveData();
        newData.CreateInitData();
        _slotsaveDataList.Add(_gameSlot, newData);
        SaveSlotData();
    }

    /// <summary>
    /// Starts a new run for _gameSlot: floor, character, full HP, starting deck and relic, and an
    /// empty presented-relic list, then saves.
    /// </summary>
    public void CreateStageProgressData(PlayerCharacterSO characterSO)
    {
        StageProgressData newData = new StageProgressData();
        newData.InitData();
        // Throws if this slot already has a run, so callers must remove the old progress first.
        this._stageProgressDataList.Add(_gameSlot, newData);

        currentStageSO = _floorSO.GetFloorData();
        // currentStageSO must be set before InitFloor, which reads its WeaklyCount.
        stageProgressData.InitFloor(currentStageSO.WeaklyCount);
        
        // The character's ID is used as its index into characterSOs, so IDs must match array
        // positions.
        SetCharacter(characterSO.ID);
        stageProgressData.selectCharacter = characterSO.ID;
        
        // The run starts at full HP, with current HP equal to the default max.
        int newMaxHp = characterSO.Stats.DefaultMaxHp;
        stageProgressData.saveStats = new SaveStats(newMaxHp, newMaxHp);
        
        PlayerDeck = new PlayerDeck();
        var startDeckList = CurrentCharacterSO.GetStartDeckList();
        foreach (var scroll in startDeckList)
        {
            PlayerDeck.AddDeck(scroll);
        }

        ownedRelics = new List<RelicSO>();
        ownedRelics.Add(CurrentCharacterSO.StartRelicSO);

        presentedRelics = new List<RelicSO>();
        
        // Unlocks each level reward the character's stored exp already covers. With thresholds
        // [100, 200, 300] and 350 exp, levels 0 and 1 unlock (needing 100 and 300), but not level
        // 2 (needing 600).
        for (int i = 0; i < levelNeedExp.Count; i++)
        {
            if (slotsaveData.characterExp[characterSO.ID] >= GetNeedLevelUpExp(i + 1))
            {
                stageProgressData.UnlockReward(characterSO, i);
            }
        }
        
        // The live deck and relics are copied into the save data before it is saved, otherwise the
        // new run would save with empty lists.
        SetSaveDeckData();
        SetSaveRelicData();
        SaveStageProgressData();
    }

    /// <summary>
    /// Memory is cleared only when the delete reports success; the slot's progress and map are
    /// removed as well.
    /// </summary>
    public void RemoveSlotData(int index)
    {
        SaveService.Delete($"{GetSaveKey(SaveKey.Slot)}{index}", ok =>
        {
            if (ok && this._slotsaveDataList.ContainsKey(index)) this._slotsaveDataList.Remove(index);
        });
        RemoveStageProgressData(index);
    }

    public void RemoveStageProgressData(int index)
    {
        SaveService.Delete($"{GetSaveKey(SaveKey.Progress)}{index}", ok =>
        {
            if (ok && this._stageProgressDataList.ContainsKey(index)) this._stageProgressDataList.Remove(index);
        });
        // A successful map delete clears mapDataSave even when index is not the selected slot.
        SaveService.Delete($"{GetSaveKey(SaveKey.Map)}{index}", ok =>
        {
            if (ok) mapDataSave = null;
        });
    }

    /// <summary>
    /// Resets both dictionaries and tries slots 0 to 2; progress is loaded only for slots whose
    /// slot data loaded.
    /// </summary>
    public void LoadSlotData()
    {
        _slotsaveDataList = new Dictionary<int, SlotSaveData>();
        _stageProgressDataList = new Dictionary<int, StageProgressData>();

        for (int i = 0; i < 3; ++i)
        {
            SaveService.Load($"{GetSaveKey(SaveKey.Slot)}{i}", (bool ok, SlotSaveData data) =>
            {
                if (!ok) return;
                data = _saveDataCheck.CheckSlotSaveData(i, data);
                // A record rejected by the version check comes back as null and the slot is left
                // empty.
                if (data == null) return;
                _slotsaveDataList.Add(i, data);
                LoadStageProgressData(i);
            });
        }
    }

    public void SaveSlotData()
    {
        SaveService.Save($"{GetSaveKey(SaveKey.Slot)}{_gameSlot}", _slotsaveDataList[_gameSlot]);
    }

    /// <summary>
    /// Requires the slot's data to already be in _slotsaveDataList, since the callback writes into
    /// its collections.
    /// </summary>
    void LoadStageProgressData(int slot)
    {
        SaveService.Load($"{GetSaveKey(SaveKey.Progress)}{slot}", (bool ok, StageProgressData data) =>
        {
            if (!ok) return;

            data = _saveDataCheck.CheckStageProgressGameSaveData(slot, data);
            // Every scroll and relic in a loaded run is marked as collected in the slot, so
            // collections match the run even if they were never saved.
            foreach (var saveDeckData in data.playerDecks)
                _slotsaveDataList[slot].deckCollection[saveDeckData.id] = true;
            foreach (var relicID in data.ownedRelicIDs)
                _slotsaveDataList[slot].relicCollection[relicID] = true;

            _stageProgressDataList.Add(slot, data);
        });
    }

    /// <summary>
    /// Closes any description popup, stamps the play time and syncs presented relics, then writes
    /// both the progress and the slot data. Deck and owned relics are not synced here; callers use
    /// SetSaveDeckData or AddDeck first.
    /// </summary>
    public void SaveStageProgressData()
    {
        DescManager.ClosePopup();

        stageProgressData.SetProgressTime();
        SetSavePresentedRelics();

        SaveService.Save($"{GetSaveKey(SaveKey.Progress)}{_gameSlot}", _stageProgressDataList[_gameSlot]);

        SaveSlotData();
    }

    #endregion

    /// <summary>
    /// The first launch always uses slot 0 and the first character, then goes to the tutorial.
    /// </summary>
    public void CreateFirstData()
    {
        SelectGameSlot(0);
        CreateStageProgressData(characterSOs[0]);
        stageProgressData.SetStartTime();
        // The intro flag is saved only after the 0.5 second fade finishes, just before the
        // tutorial scene loads.
        FadeSceneManager.Instance.FadeOut(0.5f, () => 
        {
            _publicData.isViewIntro = true;
            SavePublicSaveData();

            SceneManager.LoadScene("09_Tutorial");
        });
    }

    #region 맵

    /// <summary>
    /// Does nothing while no map exists.
    /// </summary>
    public void SaveMap()
    {
        if (mapDataSave == null) return;
        // Reference loops are ignored, so objects that point back to each other are written
        // without Newtonsoft raising a self-referencing loop error.
        var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        SaveService.Save($"{GetSaveKey(SaveKey.Map)}{GameSlot}", mapDataSave, settings);
    }

    #endregion
    

    /// <summary>
    /// Only the map is saved on quit; run and slot data rely on their own earlier saves.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveMap();
    }

    // 개발 테스트용.
    public void DeleteAllPlayerPrefs()
    {
        // Clears every PlayerPrefs entry, not only keys built by GetSaveKey.
        PlayerPrefs.DeleteAll();
    }
}
