/*
 * Picks a mystery event from a stage's three weight groups. Each group is first filtered by the
 * relic conditions. The chosen event is saved as one flattened index across groups 0, 1 and 2, in
 * that order, in mapDataSave.preEnemyIndex, where -1 means nothing is saved. Later calls with a
 * saved index return that event instead of rolling again. Otherwise a group is rolled with weights
 * of event count times a group factor, and an event is then picked uniformly within that group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 스테이지 정보와 유물 보유 상태에 따라 미스터리 이벤트 선택하는 클래스
/// </summary>
public class MysteryEventSelector
{
    /// <summary>
    /// 미스터리 이벤트 선택
    /// </summary>
    public static MysteryEventSO GetRandomEvent(StageSO stage, RelicManager relicMgr)
    {
        // 가중치 그룹별 배율
        float GetWeightFactor(int weight)
        {
            // Group factors are 1, 1.8 and 2.4. Any other group number weighs zero.
            switch (weight)
            {
                case 0:
                    return 1f;
                case 1:
                    return 1.8f;
                case 2:
                    return 2.4f;
                default:
                    return 0f;
            }
        }

        // 유물 보유 조건을 통과한 이벤트만 리스트로 반환
        List<MysteryEventSO> FilterByCondition(List<MysteryEventSO> list)
        {
            // Null entries and events whose conditions fail for relicMgr are dropped, so a group
            // can end up empty.
            return list.Where(e => e != null && e.AreConditionsMet(relicMgr)).ToList();
        }

        // 각 리스트에서 유물 보유 조건을 통과한 이벤트 필터링
        System.Collections.Generic.List<MysteryEventSO> filteredList0 = FilterByCondition(stage.Weight0Events);
        System.Collections.Generic.List<MysteryEventSO> filteredList1 = FilterByCondition(stage.Weight1Events);
        System.Collections.Generic.List<MysteryEventSO> filteredList2 = FilterByCondition(stage.Weight2Events);

        // 저장된 이벤트 인덱스가 있으면 해당 이벤트 반환
        if (GameDataManager.instance.mapDataSave.preEnemyIndex != -1)
        {
            // The saved index is resolved against the lists filtered on this call. For example,
            // with filtered counts 1, 5 and 0, index 3 is past group 0 but below 6, so it returns
            // filteredList1[2].
            if (GameDataManager.instance.mapDataSave.preEnemyIndex < filteredList0.Count)
            {
                return filteredList0[GameDataManager.instance.mapDataSave.preEnemyIndex];
            }
            else if (GameDataManager.instance.mapDataSave.preEnemyIndex < filteredList0.Count + filteredList1.Count)
            {
                return filteredList1[GameDataManager.instance.mapDataSave.preEnemyIndex - filteredList0.Count];
            }
            else
            {
                return filteredList2[GameDataManager.instance.mapDataSave.preEnemyIndex - filteredList0.Count - filteredList1.Count];
            }

        }

        // 각 가중치 리스트에 설정된 이벤트 개수만큼 곱해서 전체 가중치로 더함
        float weightedList0 = filteredList0.Count * GetWeightFactor(0);
        float weightedList1 = filteredList1.Count * GetWeightFactor(1);
        float weightedList2 = filteredList2.Count * GetWeightFactor(2);

        // 전체 가중치
        float totalWeight = weightedList0 + weightedList1 + weightedList2;
        // If every filtered group is empty, there is nothing to choose and the result is null.
        if (totalWeight == 0) return null;

        // 0.1 단위의 랜덤값 생성
        float ran = UnityEngine.Random.Range(0, Mathf.FloorToInt(totalWeight * 10) + 1) / 10f;
        // ran is a whole number from 0 to floor(total × 10), divided by 10. For example, counts 1,
        // 5 and 0 give weights 1, 9 and 0 and a total of 10, so ran takes one of 101 values from
        // 0.0 to 10.0. Group 0 wins when ran ≤ 1.0, which is 11 of those values.
        float cutWeight = 0;

        cutWeight += weightedList0;
        int index = 0;
        // The saved index is built up as groups are passed over: the sizes of skipped groups are
        // added, then the index picked inside the winning group.
        GameDataManager.instance.mapDataSave.preEnemyIndex = 0;

        // 그룹별로 가중치를 누적하면서, ran이 누적 가중치 이하에 해당되면 해당 그룹에서 선택

        if (ran <= Mathf.Floor(cutWeight * 10) / 10)
        {
            // When a group is empty, its cut equals the previous one, so ran = 0 can pass the
            // test. This check lets it fall through to the next group.
            if (filteredList0.Count > 0)
            {
                Debug.Log($"랜덤 값 : {ran}, 전체 가중치 : {totalWeight}, 가중치 그룹 0");

                index = UnityEngine.Random.Range(0, filteredList0.Count);
                GameDataManager.instance.mapDataSave.preEnemyIndex += index;
                return filteredList0[index];
            }
        }

        GameDataManager.instance.mapDataSave.preEnemyIndex += filteredList0.Count;

        cutWeight += weightedList1;

        if (ran <= Mathf.Floor(cutWeight * 10) / 10)
        {
            if (filteredList1.Count > 0)
            {
                Debug.Log($"랜덤 값 : {ran}, 전체 가중치 : {totalWeight}, 가중치 그룹 1");

                index = UnityEngine.Random.Range(0, filteredList1.Count);
                GameDataManager.instance.mapDataSave.preEnemyIndex += index;
                return filteredList1[index];
            }
        }
        GameDataManager.instance.mapDataSave.preEnemyIndex += filteredList1.Count;

        // The last group is taken without comparing ran, since any remaining roll belongs to it.
        // An empty group here gives null.
        if (filteredList2.Count > 0)
        {
            Debug.Log($"랜덤 값 : {ran}, 전체 가중치 : {totalWeight}, 가중치 그룹 2");

            index = UnityEngine.Random.Range(0, filteredList2.Count);
            GameDataManager.instance.mapDataSave.preEnemyIndex += index;
            return filteredList2[index];
        }
        return null;
    }
}
