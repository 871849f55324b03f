/*
 * Stage configuration asset: names, enemy groups per tier, mystery events grouped by weight,
 * backgrounds and map colors, and the logic that picks the enemy group for a map node.
 * GetStageData shares state with GameDataManager: per-tier used-index lists make every group in a
 * tier appear once before any repeat, and mapDataSave.preEnemyIndex stores the pick so that, until
 * it is set back to -1, later calls rebuild the same group instead of rolling again.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StageSO", menuName = "Scriptable Objects/StageSO")]
public class StageSO : ScriptableObject
{
    [SerializeField]
    private string _stageName;
    [SerializeField]
    private string _floorName;


	[SerializeField] int _weaklyCount;
    /// <summary>
    /// Enemy groups per tier; GetStageData indexes these by the tier it settles on, and every list
    /// it reads must be non-empty.
    /// </summary>
    [SerializeField]
    private List<StageEnemySO> _weaklyEnemyDataList, _normalEnemyDataList, _EliteEnemyDataList, _bossEnemyDataList;

    /// <summary>
    /// Mystery events grouped by weight, only exposed here.
    /// </summary>
    [SerializeField]
    private List<MysteryEventSO> weight0Events, weight1Events, weight2Events;

	[SerializeField] private List<Sprite> backgroundSpriteList;
    [SerializeField] private Color mapColor, fogColor;


    public string StageName => _stageName;
    public string FloorName => _floorName;
    public List<MysteryEventSO> Weight0Events => weight0Events;
    public List<MysteryEventSO> Weight1Events => weight1Events;
    public List<MysteryEventSO> Weight2Events => weight2Events;
    public List<Sprite> BackgroundSpriteList => backgroundSpriteList;
    public Color MapColor => mapColor;
    public Color FogColor => fogColor;

	public int WeaklyCount => _weaklyCount;

	public StageEnemyData GetStageData(Map.NodeType nodeType)
    {
        // Collects the indices of the tier list that the used-index list does not yet hold.
        List<int> indexList = new List<int>();
        int index = 0;

        // While weaklyEnemyCount is above zero, ordinary Enemy nodes draw from the weak list
        // instead.
        if (nodeType == Map.NodeType.Enemy &&
            SingletonPass<GameDataManager>.instance.stageProgressData.weaklyEnemyCount > 0)
        {
            nodeType = Map.NodeType.WeaklyEnemy;
        }
        // -1 means no pick is stored, so a fresh one is rolled and recorded; any other value is
        // replayed in the else branch.
        if (SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex == -1)
        {
            switch (nodeType)
            {
                case Map.NodeType.WeaklyEnemy:
                    //리스트에 인덱스 추가
                    for (int i = 0; i < _weaklyEnemyDataList.Count; i++)
                    {
                        if (!SingletonPass<GameDataManager>.instance.stageProgressData.weaklyEnemyIndex.Contains(i))
                        {
                            indexList.Add(i);
                        }
                    }

                    //인덱스를 모두 소모했다면 리스트 클리어, 랜덤 인덱스 결정
                    if (indexList.Count == 0)
                    {
                        SingletonPass<GameDataManager>.instance.stageProgressData.weaklyEnemyIndex.Clear();
                        // Cycle done: the used list is cleared and any index may come up again.
                        // Example with 3 groups and used {0, 2}: the candidates are {1}, so 1 is
                        // picked and used becomes {0, 2, 1}; the next call finds no candidates,
                        // clears, and rolls 0 to 2.
                        index = Random.Range(0, _weaklyEnemyDataList.Count);
                    }
                    else //리스트에 남은게 있다면 랜덤 인덱스 결정
                    {
                        index = indexList[Random.Range(0, indexList.Count)];
                    }
                    // The pick is added even right after a clear, so it counts as the first use of
                    // the new cycle, and it is stored for replay.
                    SingletonPass<GameDataManager>.instance.stageProgressData.weaklyEnemyIndex.Add(index);
                    SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
                    return new StageEnemyData(eEnemyGroup.Weakly, _weaklyEnemyDataList[index]);
                // Same cycle as the weak tier, with its own used-index list.
                case Map.NodeType.Enemy:
                    //리스트에 인덱스 추가
                    for (int i = 0; i < _normalEnemyDataList.Count; i++)
                    {
                        if (!SingletonPass<GameDataManager>.instance.stageProgressData.normalEnemyIndex.Contains(i))
                        {
                            indexList.Add(i);
                        }
                    }

                    //인덱스를 모두 소모했다면 리스트 클리어, 랜덤 인덱스 결정
                    if (indexList.Count == 0)
                    {
                        SingletonPass<GameDataManager>.instance.stageProgressData.normalEnemyIndex.Clear();
                        index = Random.Range(0, _normalEnemyDataList.Count);
                    }
                    else //리스트에 남은게 있다면 랜덤 인덱스 결정
                    {
                        index = indexList[Random.Range(0, indexList.Count)];
                    }
                    SingletonPass<GameDataManager>.instance.stageProgressData.normalEnemyIndex.Add(index);
                    SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
                    return new StageEnemyData(eEnemyGroup.Normal, _normalEnemyDataList[index]);
                // Same cycle again for elites.
                case Map.NodeType.EliteEnemy:
                    //리스트에 인덱스 추가
                    for (int i = 0; i < _EliteEnemyDataList.Count; i++)
                    {
                        if (!SingletonPass<GameDataManager>.instance.stageProgressData.eliteEnemyIndex.Contains(i))
                        {
                            indexList.Add(i);
                        }
                    }
                    //인덱스를 모두 소모했다면 리스트 클리어, 랜덤 인덱스 결정
                    if (indexList.Count == 0)
                    {
                        SingletonPass<GameDataManager>.instance.stageProgressData.eliteEnemyIndex.Clear();
                        index = Random.Range(0, _EliteEnemyDataList.Count);
                    }
                    else //리스트에 남은게 있다면 랜덤 인덱스 결정
                    {
                        index = indexList[Random.Range(0, indexList.Count)];
                    }

                    SingletonPass<GameDataManager>.instance.stageProgressData.eliteEnemyIndex.Add(index);
                    SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
                    return new StageEnemyData(eEnemyGroup.Elite, _EliteEnemyDataList[index]);
                // Event nodes fight an elite when the elite-challenge flag is set, else a weak
                // group while weaklyEnemyCount is above zero, else a normal one; these are plain
                // random draws that leave the used-index lists untouched.
                case Map.NodeType.Event:
                    if (SingletonPass<GameDataManager>.instance.isEliteChallenge)
                    {
                        index = Random.Range(0, _EliteEnemyDataList.Count);
                        return new StageEnemyData(eEnemyGroup.Elite, _EliteEnemyDataList[index]);
                    }
                    else if (SingletonPass<GameDataManager>.instance.stageProgressData.weaklyEnemyCount > 0)
                    {
                        index = Random.Range(0, _weaklyEnemyDataList.Count);
                        SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
                        return new StageEnemyData(eEnemyGroup.Weakly, _weaklyEnemyDataList[index]);
                    }
                    else
                    {
                        index = Random.Range(0, _normalEnemyDataList.Count);
                        SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
                        return new StageEnemyData(eEnemyGroup.Normal, _normalEnemyDataList[index]);
                    }
                // Covers Boss and every node type not listed above; the group comes from
                // currentBossIndex, not a random draw.
                default: //Boss
                    index = SingletonPass<GameDataManager>.instance.currentBossIndex;
                    SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex = index;
                    return new StageEnemyData(eEnemyGroup.Boss, _bossEnemyDataList[index]);
            }
        }
        else
        {
            // Replay: the stored index is read from the list of the tier the node type maps to.
            // The Enemy-to-WeaklyEnemy switch above applies here too, so the replay reads the same
            // list only if weaklyEnemyCount is still on the same side of zero.
            index = SingletonPass<GameDataManager>.instance.mapDataSave.preEnemyIndex;
            switch (nodeType)
            {
                case Map.NodeType.WeaklyEnemy:
                    return new StageEnemyData(eEnemyGroup.Weakly, _weaklyEnemyDataList[index]);
                case Map.NodeType.Enemy:
                    return new StageEnemyData(eEnemyGroup.Normal, _normalEnemyDataList[index]);
                case Map.NodeType.EliteEnemy:
                    return new StageEnemyData(eEnemyGroup.Elite, _EliteEnemyDataList[index]);
                // Chooses weak or normal by the current weaklyEnemyCount, as the weak and normal
                // event branches do when rolling.
                case Map.NodeType.Event: //Event는 위코드랑 중복처리 (약한 적많이 처리)
                    if (SingletonPass<GameDataManager>.instance.stageProgressData.weaklyEnemyCount > 0)
                    {
                        return new StageEnemyData(eEnemyGroup.Weakly, _weaklyEnemyDataList[index]);
                    }
                    else
                    {
                        return new StageEnemyData(eEnemyGroup.Normal, _normalEnemyDataList[index]);
                    }
                default: //Boss
                    return new StageEnemyData(eEnemyGroup.Boss, _bossEnemyDataList[index]);
            }
        }


    }
}


/// <summary>
/// Result of GetStageData: the tier the group was drawn from and the group asset.
/// </summary>
public struct StageEnemyData
{
    public eEnemyGroup enemyGroup;
    public StageEnemySO stageEnemySO;

    public StageEnemyData(eEnemyGroup enemyGroup, StageEnemySO stageEnemySO)
    {
        this.enemyGroup = enemyGroup;
        this.stageEnemySO = stageEnemySO;
    }
}
