using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventEffect_ObtainCurseScroll : BaseMysteryEventEffect
{
    [Header("획득할 저주 부적 개수")]
    [SerializeField] private int numberOfCursesToObtain; 
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        GameDataManager gameData = SingletonPass<GameDataManager>.instance;
        List<ScrollSO> cursesList = gameData.CursesScrollSOList;
        List<DeckData> obtainedDecks = new List<DeckData>();
        List<ScrollSO> selectedScrollsInThisRun = new List<ScrollSO>();

        if (cursesList == null || cursesList.Count == 0)
        {
            mysteryEventUIMgr.UIMysteryEventPanel.ShowResultText("저주 부적이 존재하지 않습니다.");
            base.Apply(onCompleteWithResultIndex, choice);
            return;
        }
        
        // 1. 설정된 개수만큼 저주 부적을 무작위로 획득
        for (int i = 0; i < numberOfCursesToObtain; i++)
        {
            // 이번에 획득할 덱 중 중복되지 않은 후보 찾기
            List<ScrollSO> availableCandidates = cursesList.Except(selectedScrollsInThisRun).ToList();

            if (availableCandidates.Count == 0)
            {
                // 사용 가능한 저주 부적이 없으면 종료
                break; 
            }

            ScrollSO selectedScroll = availableCandidates[UnityEngine.Random.Range(0, availableCandidates.Count)];
            
            // 덱 추가
            DeckData newDeck = gameData.AddDeck(selectedScroll);
            obtainedDecks.Add(newDeck);
            
            // 이번에 뽑힌 덱 리스트에 등록
            selectedScrollsInThisRun.Add(selectedScroll);
        }
        
        // 2. 결과 UI 출력 및 덱 리스트 업데이트 (이전 덱 리셋)
        if (obtainedDecks.Count > 0)
        {
            // 덱 리스트 참조 변수 초기화 후 새로 획득한 덱으로 교체
            mysteryEventUIMgr.MysteryEventMgr.selectedDeckList.Clear();
            mysteryEventUIMgr.MysteryEventMgr.selectedDeckList.AddRange(obtainedDecks);
            
            mysteryEventUIMgr.selectedDeckList = DeckListMode.ViewOnly;
            
            // 획득한 덱들을 결과 패널에 출력
            mysteryEventUIMgr.ShowDeckResultIfAvailable();
        }

        // base Apply shows the deck result again after the call just above.
        base.Apply(onCompleteWithResultIndex, choice);
    }
}
