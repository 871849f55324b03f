using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Per-slot persistent progress: collection flags, character unlocks, clear levels, experience and
/// tutorial flags, all keyed by data asset ID.
/// </summary>
public class SlotSaveData
{
    // 게임 버전
    public string gameVersion = "0.0.0";

    // 성과 관련 데이터
    public Dictionary<int, bool> deckCollection = new Dictionary<int, bool>();
    public Dictionary<int, bool> relicCollection = new Dictionary<int, bool>();

    public Dictionary<int, bool> characterUnlock = new Dictionary<int, bool>();
    public Dictionary<int, int> clearLevel = new Dictionary<int, int>();

    public Dictionary<int, int> characterExp = new Dictionary<int, int>();

    public bool isClearTutorial;

    /// <summary>
    /// 각 캐릭터에 대한 튜토리얼을 확인했는지 여부
    /// </summary>
    public Dictionary<int, bool> characterTutorial = new Dictionary<int, bool>();

    public int speedIndex;

    // 불멸 보호막 스택 데이터
    public Dictionary<string, int> immortalShieldStackDic = new Dictionary<string, int>();
    public int immortalShieldStacks;

    public void CreateInitData()
    {
        gameVersion = Application.version;

        isClearTutorial = false;
        speedIndex = 0;

        // InitData uses Add, so it throws on a duplicate key if the dictionaries already hold
        // entries; call it only on fresh instances.
        InitData();

        // 불멸 보호막 스택 초기화
        immortalShieldStackDic = new Dictionary<string, int>();
        immortalShieldStacks = 0;

        // 첫 번째 캐릭터는 기본적으로 언락
        characterUnlock[0] = true;
    }

    public void InitData()
    {
        foreach (ScrollSO scrollSO in SingletonPass<GameDataManager>.instance.ScrollSOAllList)
        {
            deckCollection.Add(scrollSO.ID, false);
        }

        foreach (RelicSO relicSO in SingletonPass<GameDataManager>.instance.RelicSOAllList)
        {
            relicCollection.Add(relicSO.ID, false);
        }

        foreach (var characterSO in SingletonPass<GameDataManager>.instance.CharacterSOs)
        {
            characterUnlock.Add(characterSO.ID, false);
            // -1 means no level cleared yet, so 0 is a real first clear.
            clearLevel.Add(characterSO.ID, -1);
            characterExp.Add(characterSO.ID, 0);
            characterTutorial.Add(characterSO.ID, false);
        }
    }

    /// <summary>
    /// 카드 도감 달성도를 계산하는 함수입니다.
    /// 수집한 카드의 총 개수를 전체 카드의 개수로 나누어 퍼센트를 계산합니다.
    /// </summary>
    /// <returns> 도감의 진행도의 백분율 값을 반환합니다. 소수점을 반올림하여 정수로 변환합니다. </returns>
    public int GetDeckProgress()
    {
        int count = 0;
        foreach (var deck in deckCollection)
        {
            var collected = deck.Value;
            if (collected)
            {
                count++;
            }
        }

        // An empty collection gives 0/0, which is NaN as a float; with 3 of 8 collected the result
        // is 37.5 rounded to 38.
        return Mathf.RoundToInt((float)count / deckCollection.Count * 100);
    }

    /// <summary>
    /// 유물 도감 달성도를 계산하는 함수입니다.
    /// 수집한 유물의 총 개수를 전체 유물의 개수로 나누어 퍼센트를 계산합니다.
    /// </summary>
    /// <returns> 도감의 진행도의 백분율 값을 반환합니다. 소수점을 반올림하여 정수로 변환합니다. </returns>
    public int GetRelicProgress()
    {
        int count = 0;
        foreach (var relic in relicCollection)
        {
            var collected = relic.Value;
            if (collected)
            {
                count++;
            }
        }

        // Same rounding as the deck progress; 1 of 3 gives 33.
        return Mathf.RoundToInt((float)count / relicCollection.Count * 100);
    }

    public void SaveCollectionByDeckId(int deckId)
    {
        // Unknown IDs are ignored rather than added, so the collection size stays fixed to the
        // asset list.
        if (deckCollection.ContainsKey(deckId))
            deckCollection[deckId] = true;
    }

    public void SaveCollectionByRelicId(int relicId)
    {
        if (relicCollection.ContainsKey(relicId))
            relicCollection[relicId] = true;
    }

    public int GetCurrentCharacterExp()
    {
        // Throws KeyNotFoundException if the selected character has no entry.
        return characterExp[SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter];
    }

    public int UnlockCharacterCheck(eResultType type)
    {
        // Only character 1 is unlocked here, whatever the result type; returns 1 the first time
        // and 0 afterwards.
        if (characterUnlock[1] == false)
        {
            characterUnlock[1] = true;
            return 1;
        }

        return 0;
    }

    public bool IsCharacterTutorialChecked()
    {
        int selectCharacter = SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter;
        // A missing key counts as not checked instead of throwing.
        return characterTutorial.ContainsKey(selectCharacter) && characterTutorial[selectCharacter];
    }

    public void SetCharacterTutorialCompleted()
    {
        int selectCharacter = SingletonPass<GameDataManager>.instance.stageProgressData.selectCharacter;
        if (characterTutorial.ContainsKey(selectCharacter))
        {
            characterTutorial[selectCharacter] = true;
        }
        else
        {
            // Added for characters registered after the slot was created.
            characterTutorial.Add(selectCharacter, true);
        }
    }
}
