using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps per-run counters for experience quests, and GetQuestCount reports the value each quest
/// type checks. It mixes stored counters with values read live from GameDataManager's stage
/// progress. NodeClearCheck tallies kills by node type, GetClearNodeCount derives progress from
/// floor and node index, and AbyssScore turns both into a score scaled by the selected level.
/// InitData must run once before the kill counts are read.
/// </summary>
public class ExpQuestData
{
    /// <summary>
    /// Keys 0, 1 and 2 hold normal, elite and boss kills; they exist only after InitData, and
    /// reading them earlier throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int ,int> killEnemyCount = new Dictionary<int, int>();
    public int getGold;
    public int curseCount;
    public int getMultipleDeck;
    public int eventNode;
    public int miniGameCreateDeck;
    public int miniGameDrawSeal;
    public int upgradeCount;
    public int restSiteHeal;
    public int DeckCount => SingletonPass<GameDataManager>.instance.stageProgressData.playerDecks.Count;
    public int RelicCount => SingletonPass<GameDataManager>.instance.stageProgressData.ownedRelicIDs.Count;

    public int allRecovery;

    public void InitData()
    {
        // Dictionary.Add throws on a key that already exists, so InitData can run only once per
        // instance.
        killEnemyCount.Add(0, 0);
        killEnemyCount.Add(1, 0);
        killEnemyCount.Add(2, 0);
        getGold = 0;
        curseCount = 0;
        getMultipleDeck = 0;
        eventNode = 0;
        miniGameCreateDeck = 0;
        miniGameDrawSeal = 0;
        upgradeCount = 0;
        restSiteHeal = 0;
        allRecovery = 0;
    }

    public int GetQuestCount(eExpQuest type)
    {
        switch (type)
        {
            case eExpQuest.AbyssLevel:
                return SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel;
            case eExpQuest.ClearNode:
                return GetClearNodeCount();
            case eExpQuest.NormalEnemy:
                return killEnemyCount[0];
            case eExpQuest.EliteEnemy:
                return killEnemyCount[1];
            case eExpQuest.BossEnemy:
                return killEnemyCount[2];
            case eExpQuest.GetGold:
                return getGold;
            case eExpQuest.MaxDeck:
                return DeckCount;
            case eExpQuest.MinDeck:
                return DeckCount;
            case eExpQuest.CursesDeck:
                return curseCount;
            case eExpQuest.GetMultipleDeck:
                return getMultipleDeck;
            case eExpQuest.EventNode:
                return eventNode;
            case eExpQuest.MiniGameCreateDeck:
                return miniGameCreateDeck;
            case eExpQuest.MiniGameDrawSeal:
                return miniGameDrawSeal;
            case eExpQuest.Upgrade:
                return upgradeCount;
            case eExpQuest.RestSite:
                return restSiteHeal;
            case eExpQuest.MaxRelic:
                return RelicCount;
            case eExpQuest.Recovery:
                return allRecovery;
            default:
                return 0;
        }
    }

    public int GetClearNodeCount()
    {
        // Counts 16 nodes per floor: floor 2 with node index 5 gives 37, or 36 when preClearCheck
        // is false.
        int value = SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor * 16 + SingletonPass<GameDataManager>.instance.stageProgressData.currentNodeIndex;
        if (!SingletonPass<GameDataManager>.instance.mapDataSave.preClearCheck)
            value -= 1;
        return value;
    }

    public void NodeClearCheck()
    {
        var currentNode = SingletonPass<GameDataManager>.instance.currentNode;
        switch (currentNode)
        {
            // Weak and regular enemies both count as normal kills; other node types change
            // nothing.
            case Map.NodeType.WeaklyEnemy:
            case Map.NodeType.Enemy:
                killEnemyCount[0]++;
                break;
            case Map.NodeType.EliteEnemy:
                killEnemyCount[1]++;
                break;
            case Map.NodeType.Boss:
                killEnemyCount[2]++;
                break;
        }
    }

    public int AbyssScore()
    {
        int value = 0;
        // Multiplies clear nodes and each kill tier by the BaseExp of quest entries 1 to 4, then
        // scales the sum by a tenth of the selected level. With 36 nodes at 10, 5 normal kills at
        // 20 and 1 elite at 50, the sum is 510, and level 3 makes it 153. Level 0 gives 0.
        value =  UnityEngine.Mathf.RoundToInt((value + GetClearNodeCount() * SingletonPass<GameDataManager>.instance.QuestSOList[1].BaseExp + killEnemyCount[0] * SingletonPass<GameDataManager>.instance.QuestSOList[2].BaseExp
            + killEnemyCount[1] * SingletonPass<GameDataManager>.instance.QuestSOList[3].BaseExp + killEnemyCount[2] * SingletonPass<GameDataManager>.instance.QuestSOList[4].BaseExp) 
            * (0.1f * SingletonPass<GameDataManager>.instance.stageProgressData.selectLevel));

        return value;
    }
}
