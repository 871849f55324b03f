/*
 * Picks a random stage for the current floor: currentFloor 0, 1 and 2 select the B1, 1 and 2 stage
 * lists, and any other value falls back to the B1 list. GetFloorData also writes the chosen index
 * into the shared progress data as currentStageIndex, so calling it changes game state, while
 * GetFloorStageList only returns the matching list itself.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "FloorSO", menuName = "Scriptable Objects/FloorSO")]
public class FloorSO : ScriptableObject
{
    [SerializeField] List<StageSO> _floorB1DataList;
    [SerializeField] List<StageSO> _floor1DataList;
    [SerializeField] List<StageSO> _floor2DataList;
    [SerializeField] int _topFloor = 2;
    public int TopFloor => _topFloor;

    public StageSO GetFloorData()
    {
        int randNum = 0;
        switch(SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor)
        {
            case 0:
                // The int Random.Range excludes its maximum, so a list of 3 yields index 0, 1 or
                // 2; an empty list gives 0 and the indexing throws.
                randNum = Random.Range(0, _floorB1DataList.Count);
                SingletonPass<GameDataManager>.instance.stageProgressData.currentStageIndex = randNum;
                return _floorB1DataList[randNum];
            case 1:
                randNum = Random.Range(0, _floor1DataList.Count);
                SingletonPass<GameDataManager>.instance.stageProgressData.currentStageIndex = randNum;
                return _floor1DataList[randNum];
            case 2:
                randNum = Random.Range(0, _floor2DataList.Count);
                SingletonPass<GameDataManager>.instance.stageProgressData.currentStageIndex = randNum;
                return _floor2DataList[randNum];
        }
        randNum = Random.Range(0, _floorB1DataList.Count);
        SingletonPass<GameDataManager>.instance.stageProgressData.currentStageIndex = randNum;
        return _floorB1DataList[randNum];
    }

    public List<StageSO> GetFloorStageList()
    {
        switch(SingletonPass<GameDataManager>.instance.stageProgressData.currentFloor)
        {
            case 0:
                return _floorB1DataList;
            case 1:
                return _floor1DataList;
            case 2:
                return _floor2DataList;

        }
        return _floorB1DataList;
    }
}
