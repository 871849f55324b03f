/*
 * Runs the difficulty selection screen. It builds twenty description entries, tracks the selected
 * depth from 0 to 20, and redraws the depth label, visible entries and emblem whenever the depth
 * changes. Arrow buttons and the keyboard both step the depth through the Trigger methods, limited
 * by the current character's cleared level. Starting writes the chosen level and its effects into
 * the stage progress data, then loads the map scene.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DifficultyPanelManager : MonoBehaviour
{
    [Header("난이도 단계 프리팹")]
    [SerializeField] private DifficultyListItem difficultyItemPrefab;
    [SerializeField] private Transform leftContainer;
    [SerializeField] private Transform rightContainer;
    
    [Header("단계 텍스트")]
    [SerializeField] private Text depthText;
    
    [Header("난이도 문양")]
    [SerializeField] private DifficultyLevelPanelManager difficultyLevelPanelManager;

    [Header("난이도 화살표 버튼")]
    [SerializeField] private DifficultyArrowBtn prevArrowBtn;
    [SerializeField] private DifficultyArrowBtn nextArrowBtn;
    
    private GameDataManager gameDataManager;

    List<DifficultyListItem> difficultyItems = new List<DifficultyListItem>();
    string[] difficultyDescriptions = new string[20];
    private int currentDepth;

    private void Start()
    {
        // Fetched before the init steps because the descriptions and later depth limits read from
        // it.
        gameDataManager = SingletonPass<GameDataManager>.instance;
        
        InitDifficultyDescriptions();
        InitDifficultyItems();
        UpdateDifficultyUI();
    }
    
    private void Update()
    {
        // 키보드 연동: 좌우 화살표로 난이도 변경, 엔터로 출정, ESC로 뒤로가기
        if (Input.GetKeyDown(KeyCode.LeftArrow)) { TriggerPrevDepth(); }
        else if (Input.GetKeyDown(KeyCode.RightArrow)) { TriggerNextDepth(); }
        else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) { OnClickStart(); }
        else if (Input.GetKeyDown(KeyCode.Escape)) { OnClickBack(); }
    }

    private void InitDifficultyDescriptions()
    {
        for (int i = 0; i < 20; i++)
        {
            // Index i holds the description for level i + 1, so entry 0 describes level 1.
            difficultyDescriptions[i] = gameDataManager.AbyssLevelManager.AbyssDebuffDescription(i + 1);
        }
    }

    private void InitDifficultyItems()
    {
        for (int i = 0; i < 20; i++)
        {
            // Even indices go to the left column and odd to the right, so levels 1, 3, 5 sit left
            // and 2, 4, 6 right.
            Transform parent = (i % 2 == 0) ? leftContainer : rightContainer;
            DifficultyListItem item = Instantiate(difficultyItemPrefab, parent);

            // 3. 아이템 데이터 주입
            item.SetDifficultyListItem(difficultyDescriptions[i]);

            // 4. 초기 비활성화 및 리스트 등록
            item.gameObject.SetActive(false);
            difficultyItems.Add(item);
        }
    }

    private void UpdateDifficultyUI()
    {
        // The localized string is used as a format pattern with the depth as its first argument.
        string targetPath = string.Format
        (LocalizationManager.GetTranslation($"CommonUI/Abyss_Level"), currentDepth);
        depthText.text = targetPath;
        
        // 1. 해당 단계까지만 리스트 표시 (캐스케이딩)
        for (int i = 0; i < difficultyItems.Count; i++)
        {
            // Entries with an index below the depth are shown, so depth 3 shows levels 1–3; only
            // entries switching from hidden to shown run their slide-in, since OnEnable fires only
            // on that change.
            difficultyItems[i].gameObject.SetActive(i < currentDepth);
        }
        
        // 3. 난이도에 따른 뼈대 및 마크 구성
        difficultyLevelPanelManager.SetDifficultyLevelMark(currentDepth);
    }

    public void RefreshFocus()
    {
        // 1. 기존 포커스 조준점 해제 및 잔상 정리
        UIFocusManager.Instance.ClearFocus();

        // 2. 단계 초기화
        currentDepth = 0;
        
        UpdateDifficultyUI();
    }

    public void TriggerPrevDepth()
    {
        prevArrowBtn.PlaySlideBounceEffect();
        OnPrevDepth();
    }
    public void TriggerNextDepth()
    {
        nextArrowBtn.PlaySlideBounceEffect();
        OnNextDepth();
    }
    
    public void OnPrevDepth()
    {
        currentDepth--;

        if (currentDepth < 0)
        {
            // Going below 0 wraps to the highest reachable depth: a cleared level of 4 gives 5,
            // capped at 20.
            currentDepth = gameDataManager.slotsaveData.clearLevel[gameDataManager.CurrentCharacterSO.ID] + 1;
            
            if (currentDepth > 20) currentDepth = 20;
        }
        
        UpdateDifficultyUI();
    }

    public void OnNextDepth()
    {
        // The depth may sit one above the cleared level; from there, or from 20, the next step
        // wraps to 0. With cleared level 3 the steps are 3 to 4, then 4 to 0.
        if (gameDataManager.slotsaveData.clearLevel[gameDataManager.CurrentCharacterSO.ID] < currentDepth)
        {
            currentDepth = 0;
        }
        else
        {
            currentDepth++;
            if (currentDepth > 20)
            {
                currentDepth = 0;
            }
        }
        

        UpdateDifficultyUI();
    }

    public void OnClickStart()
    {
        Debug.Log($"출정! 선택된 난이도: {currentDepth}단계");

        // 세이브 데이터 없으면 생성
        if (!gameDataManager.StageProgressDataList.ContainsKey(gameDataManager.GameSlot))
        {
            gameDataManager.CreateStageProgressData
            (gameDataManager.GetCharacterSoClone(gameDataManager.CurrentCharacterSO.ID));
            gameDataManager.SaveStageProgressData();
        }
        
        // 선택된 난이도 데이터에 저장
        gameDataManager.stageProgressData.selectLevel = currentDepth;
        
        // 심연 효과 데이터 저장
        gameDataManager.AbyssLevelManager.SetAbyssLevel(currentDepth);
        
        // 시작 시간 데이터 저장
        gameDataManager.stageProgressData.SetStartTime();

        // 심연 플레이어 체력 증감 후 저장
        int hp = gameDataManager.AbyssLevelManager.PlayerHp(gameDataManager.stageProgressData.saveStats.MaxHp);
        // Both fields take the adjusted value, which is computed from the saved max HP.
        gameDataManager.stageProgressData.saveStats = new SaveStats(hp, hp);

        // 심연 펜던트 저주 덱에 추가
        gameDataManager.AbyssLevelManager.CurseDeck();
        
        // 데이터 세이브
        gameDataManager.SaveStageProgressData();
        
        // 페이드 효과로 씬 전환
        FadeSceneManager.Instance.LoadSceneWithFade("01_Map");
    }

    public void OnClickBack()
    {
        TitleManager.Instance.CloseTopPanel();
    }
}
