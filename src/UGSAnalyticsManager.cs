/*
 * Starts Unity Gaming Services analytics and turns game events into custom analytics events. Start
 * calls Init for Steam, which awaits service initialization in the chosen environment, sets an
 * external user id for the platform, and then starts data collection and raises the static
 * startDataCollection flag. Each RecordLog_ method fills one of the Event subclasses below through
 * write-only properties and passes it to RecordEvent. RecordEvent drops the event with a warning
 * until IsReady is true, so anything recorded before Init finishes is lost rather than queued.
 */
using System;
using System.Text;
using I2.Loc;
using Newtonsoft.Json;
using Unity.Services.Analytics;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
using UnityEngine;

public class UGSAnalyticsManager : SingletonPass<UGSAnalyticsManager>
{
    /// <summary>
    /// Only ConsentGiven sets this; it is static so callers can check it without the instance.
    /// </summary>
    public static bool startDataCollection { get; private set; } = false;

    /// <summary>
    /// Both conditions must hold: collection has been started and the services report Initialized.
    /// </summary>
    public static bool IsReady => startDataCollection && UnityServices.State == ServicesInitializationState.Initialized;
    
    /// <summary>
    /// The enum member's own name ("develop" or "production") is the string passed as the
    /// environment name.
    /// </summary>
    [SerializeField] private eEnvironment environment = eEnvironment.develop;

    public void Start()
    {
        Init(eServicePlatform.STEAM);
    }

    /// <summary>
    /// Order matters: the external user id is set only after InitializeAsync completes, and
    /// collection starts after that.
    /// </summary>
    public async void Init(eServicePlatform platform)
    {
        InitializationOptions options = new InitializationOptions();
        options.SetEnvironmentName(environment.ToString());
        await UnityServices.InitializeAsync(options);
        
        UnityServices.ExternalUserId = GetExternalUserId(platform);
        
        ConsentGiven();
    }

    /// <summary>
    /// Steam and Stove ids have the form "&lt;platform&gt;_&lt;key&gt;", e.g. Steam account id
    /// 12345 gives "STEAM_12345". Any other platform reuses the value stored in PlayerPrefs, or on
    /// first run takes the analytics user id and stores it so later sessions send the same value.
    /// </summary>
    private string GetExternalUserId(eServicePlatform platform)
    {
        string key = "";
        string value = "";
        
        if (eServicePlatform.STEAM == platform)
        {
            key = SteamUserService.GetAccountId().ToString();
            value = $"{platform}_{key}";
        }
        else if (eServicePlatform.STOVE == platform)
        {
            key = "test";
            value = $"{platform}_{key}";
        }
        else
        {
            string playerPrefKey = "ExternalUserId";
            
            if (PlayerPrefs.HasKey(playerPrefKey))
            {
                value = PlayerPrefs.GetString(playerPrefKey);
            }
            else
            {
                value = AnalyticsService.Instance.GetAnalyticsUserID();
                PlayerPrefs.SetString(playerPrefKey, value);
            }
        }
        
        return value;
    }

    private void AskForConsent()
    {
    }

    /// <summary>
    /// Starts SDK collection first and only then raises the flag that IsReady reads.
    /// </summary>
    private void ConsentGiven()
    {
        AnalyticsService.Instance.StartDataCollection();
        startDataCollection = true;
        Debug.Log("[UGS Analytics] Consent has been provided. The SDK is now collecting data!");
    }
    
    /// <summary>
    /// Every RecordLog_ method ends here; when IsReady is false the event is discarded, not
    /// retried.
    /// </summary>
    private void RecordEvent(Unity.Services.Analytics.Event e)
    {
        if (!IsReady)
        {
            Debug.LogWarning("UGS Analytics is not ready.");
            return;
        }

        AnalyticsService.Instance.RecordEvent(e);
        Debug.Log($"[UGS Analytics] Record {e.GetType()}.");
    }

    #region Record Log

    /// <summary>
    /// abyssLevel and floorLevel come from the progress data, but character is taken from the
    /// argument, not from selectCharacter.
    /// </summary>
    public void RecordLog_StartStage(int character, StageProgressData stageProgress)
    {
        var logStartStage = new LogStartStage()
        {
            character = character,
            abyssLevel = stageProgress.selectLevel,
            floorLevel = stageProgress.currentFloor,
        };
        
        RecordEvent(logStartStage);
    }
    
    /// <summary>
    /// The enemy arguments default to None and -1, so callers that omit them still send those
    /// values. mysteryType is read from the saved map data's preRandomEventIndex, not from the
    /// arguments.
    /// </summary>
    public void RecordLog_FinishedStage(eResultType result, StageProgressData progressData, Map.NodeType nodeType, eEnemyGroup enemyGroup = eEnemyGroup.None, int enemyGroupIndex = -1)
    {
        var logFinishedStage = new LogFinishedStage()
        {
            result = result.ToString(),
            character = progressData.selectCharacter,
            abyssLevel = progressData.selectLevel,
            floorLevel = progressData.currentFloor,
            stageIndex = progressData.currentStageIndex,
            nodeIndex = progressData.currentNodeIndex,
            nodeType = nodeType.ToString(),
            mysteryType = SingletonPass<GameDataManager>.instance.mapDataSave.preRandomEventIndex,
            enemyGroup = enemyGroup.ToString(),
            enemyGroupIndex = enemyGroupIndex,
        };
        
        RecordEvent(logFinishedStage);
    }
    
    public void RecordLog_HitDeckCount(Map.NodeType nodeType, int hitCount, int character)
    {
        var logHitDeckCount = new LogHitDeckCount()
        {
            nodeType = nodeType.ToString(),
            hitCount = hitCount,
            character = character,
        };
        
        RecordEvent(logHitDeckCount);
    }
    
    /// <summary>
    /// mesteryId defaults to -1 when no mystery event is involved. Id and display name come from
    /// the deck's SO, and the enum arguments are sent as their names.
    /// </summary>
    public void RecordLog_DeckEvent(DeckData deckDatda, eItemEvent itemEvent, Map.NodeType nodeType, eScene scene, int mesteryId = -1)
    {
        var logDeckEvent = new LogDeckEvent()
        {
            deckId = deckDatda.SO.ID,
            displayName = deckDatda.SO.DisplayName,
            isUpgrade = deckDatda.IsUpgraded,
            eventType = itemEvent.ToString(),
            nodeType = nodeType.ToString(),
            scene = scene.ToString(),
            mysteryId = mesteryId,
        };
        
        RecordEvent(logDeckEvent);
    }
    
    /// <summary>
    /// Same shape as the deck event, minus the upgrade flag; the relic id goes under the same ms_id
    /// key the deck event uses.
    /// </summary>
    public void RecordLog_RelicEvent(IdentifiedObject so, eItemEvent itemEvent, Map.NodeType nodeType, eScene scene, int mesteryId = -1)
    {
        var logRelicEvent = new LogRelicEvent()
        {
            id = so.ID,
            displayName = so.DisplayName,
            eventType = itemEvent.ToString(),
            nodeType = nodeType.ToString(),
            scene = scene.ToString(),
            mysteryId = mesteryId,
        };
        
        RecordEvent(logRelicEvent);
    }
    
    /// <summary>
    /// The SO's UIID is sent as the id and its EventTitle as the display name.
    /// </summary>
    public void RecordLog_MysteryEventChoice(MysteryEventSO mysterySO, int choiceIndex)
    {
        var logMysteryEventChoice = new LogMysteryEventChoice()
        {
            mysteryId = mysterySO.UIID,
            displayName = mysterySO.EventTitle,
            choiceIndex = choiceIndex,
        };
        
        RecordEvent(logMysteryEventChoice);
    }

    #endregion
    
    private enum eEnvironment
    {
        develop,
        production,
    }
}

/// <summary>
/// Each event class passes its event name to the base Event. Its properties have only setters, and
/// setting one stores a parameter under the key shown.
/// </summary>
public class LogStartStage : Unity.Services.Analytics.Event
{
    public LogStartStage() : base("ms_StartStage")
    {
    }
    
    public int character
    {
        set => SetParameter("ms_character", value);
    }

    public int abyssLevel
    {
        set => SetParameter("ms_abyssLevel", value);
    }
    
    public int floorLevel
    {
        set => SetParameter("ms_floorLevel", value);
    }
}

/// <summary>
/// Carries the run position plus the result and enemy info; its character, level and floor keys
/// match those of the start-stage event.
/// </summary>
public class LogFinishedStage : Unity.Services.Analytics.Event
{
    public LogFinishedStage() : base("ms_FinishedStage")
    {
    }
    
    public string result
    {
        set => SetParameter("ms_result", value);
    }
    
    public int character
    {
        set => SetParameter("ms_character", value);
    }

    public int abyssLevel
    {
        set => SetParameter("ms_abyssLevel", value);
    }
    
    public int floorLevel
    {
        set => SetParameter("ms_floorLevel", value);
    }
    
    public int stageIndex
    {
        set => SetParameter("ms_stageIndex", value);
    }
    
    public int nodeIndex
    {
        set => SetParameter("ms_nodeIndex", value);
    }

    public string nodeType
    {
        set => SetParameter("ms_nodeType", value);
    }
    
    public int mysteryType
    {
        set => SetParameter("ms_mysteryType", value);
    }
    
    public string enemyGroup
    {
        set => SetParameter("ms_enemyGroup", value);
    }
    
    public int enemyGroupIndex
    {
        set => SetParameter("ms_enemyGroupIndex", value);
    }
}

public class LogHitDeckCount : Unity.Services.Analytics.Event
{
    public LogHitDeckCount() : base("ms_HitDeckCount")
    {
    }
    
    public string nodeType
    {
        set => SetParameter("ms_nodeType", value);
    }
    
    public int hitCount
    {
        set => SetParameter("ms_hitCount", value);
    }
    
    public int character
    {
        set => SetParameter("ms_character", value);
    }
}

public class LogDeckEvent : Unity.Services.Analytics.Event
{
    public LogDeckEvent() : base("ms_DeckEvent")
    {
    }
    
    public int deckId
    {
        set => SetParameter("ms_id", value);
    }
    
    public string displayName
    {
        set => SetParameter("ms_displayName", value);
    }
    
    public bool isUpgrade
    {
        set => SetParameter("ms_isUpgrade", value);
    }

    public string eventType
    {
        set => SetParameter("ms_itemEvent", value);
    }

    public string nodeType
    {
        set => SetParameter("ms_nodeType", value);
    }
    
    public string scene
    {
        set => SetParameter("ms_scene", value);
    }
    
    public int mysteryId
    {
        set => SetParameter("ms_mysteryId", value);
    }
}

public class LogRelicEvent : Unity.Services.Analytics.Event
{
    public LogRelicEvent() : base("ms_RelicEvent")
    {
    }
    
    public int id
    {
        set => SetParameter("ms_id", value);
    }
    
    public string displayName
    {
        set => SetParameter("ms_displayName", value);
    }

    public string eventType
    {
        set => SetParameter("ms_itemEvent", value);
    }
    
    public string nodeType
    {
        set => SetParameter("ms_nodeType", value);
    }
    
    public string scene
    {
        set => SetParameter("ms_scene", value);
    }

    public int mysteryId
    {
        set => SetParameter("ms_mysteryId", value);
    }
}

public class LogMysteryEventChoice : Unity.Services.Analytics.Event
{
    public LogMysteryEventChoice() : base("ms_MysteryEventChoice")
    {
    }
    
    public int mysteryId
    {
        set => SetParameter("ms_mysteryId", value);
    }
    
    public string displayName
    {
        set => SetParameter("ms_displayName", value);
    }
    
    public int choiceIndex
    {
        set => SetParameter("ms_choiceIndex", value);
    }
}
