using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// 이 컴포넌트를 전투 씬의 Player 오브젝트나 BattleManager에 붙여야 합니다.
public class MysteryBuffManager : MonoBehaviour
{
    private Player player;
    private BattleSystem battleSystem;
    [SerializeField] private RelicInventory relicInventory; // UI 갱신을 위해 필요

    /// <summary>
    /// Handlers are added on each call and removed only in OnDestroy, so calling this twice
    /// subscribes them twice.
    /// </summary>
    public void Initialize(Player player, BattleSystem battleSystem)
    {
        this.player = player;
        this.battleSystem = battleSystem;

        // 턴 시작 및 전투 종료 이벤트를 구독하여 유물 활성화 및 카운터 감소 처리
        battleSystem.OnTurnStartedHandler += OnBattleStart;
        battleSystem.OnBattleOverHandler += OnBattleWon;
    }

    private void OnDestroy()
    {
        if (battleSystem != null)
        {
            battleSystem.OnTurnStartedHandler -= OnBattleStart;
            battleSystem.OnBattleOverHandler -= OnBattleWon;
        }
    }

    /// <summary>
    /// 전투 시작 시 저장된 유물 데이터를 기반으로 유물 효과를 활성화합니다.
    /// </summary>
    private void OnBattleStart(bool isFirst)
    {
        // Relics are activated only on the first turn, so they are activated once per battle.
        if (!isFirst)
            return;

        List<TemporaryRelicSaveData> savedRelics = SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList;

        // 지속 기간이 남아있는 유물이 없으면 종료
        if (!savedRelics.Any())
            return;

        foreach (var data in savedRelics)
        {
            // 1. SO 로드: GameDataManager에서 ID를 기반으로 SO를 가져옵니다.
            if (SingletonPass<GameDataManager>.instance.GetMysteryEventRelicSO(data.id) is not TemporaryRelicSO config)
            {
                continue;
            }

            // 2. 효과 인스턴스 활성화: RelicManager를 통해 명시적으로 활성화
            RuntimeRelic activatedRelic = player.RelicMgr.ActivateTemporaryRelic(config);

            // 3. 전투 시작 시 카운터 갱신을 알림
            if (activatedRelic != null)
            {
                // RuntimeRelic의 Effect가 IMysteryRelicCounter를 구현했다면 호출
                if (activatedRelic.Effect is IMysteryRelicCounter counterEffect)
                {
                    counterEffect.NotifyCountChanged();
                }
            }
        }
    }

    /// <summary>
    /// 전투 종료 시 유물의 지속 시간을 감소시키고, 만료된 유물을 제거합니다.
    /// </summary>
    private void OnBattleWon(bool isOver)
    {
        // 전투에 승리하고 보상 확정 시점에서만 실행
        if (!isOver || battleSystem.TurnState != eTurnState.Won)
            return;

        var savedRelics = SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList;

        // 지속 기간이 남아있는 유물이 없으면 종료
        if (!savedRelics.Any())
            return;

        bool challengeSuccess = false;

        foreach (var data in savedRelics)
        {
            // TemporaryRelicSO가 아니거나, 일반 유물이면 무시
            if (SingletonPass<GameDataManager>.instance.GetMysteryEventRelicSO(data.id) is not TemporaryRelicSO config)
            {
                continue;
            }
        }

        // 남은 횟수를 돌면서 만료된 유물 제거
        // 리스트를 역순으로 순회하며 횟수를 감소시키고 0이 되면 제거
        for (int i = savedRelics.Count - 1; i >= 0; i--)
        {
            var data = savedRelics[i];

            bool isChallengeRelic = SingletonPass<GameDataManager>.instance.GetMysteryEventRelicSO(data.id) is TemporaryRelicSO configRelic &&
                SingletonPass<GameDataManager>.instance.RelicSOMysteryEventChallengeList.Any(challengeSo => challengeSo.ID == data.id);

            data.remainingBattles--;
            // Writing the value back keeps the change if TemporaryRelicSaveData is a value type.
            savedRelics[i] = data; // 수정된 데이터 업데이트

            // A challenge relic that runs out here counts as a completed challenge. Other relics
            // that run out are just removed.
            if (savedRelics[i].remainingBattles <= 0)
            {
                if (isChallengeRelic)
                {
                    challengeSuccess = true;
                }

                // 만료된 임시 유물은 저장소에서 제거합니다.
                savedRelics.RemoveAt(i);
            }
        }

        // 챌린지 성공 시 보상 플래그 설정
        if (challengeSuccess)
        {
            this.battleSystem.isChallengeSuccessful = true;
            Debug.Log("도전 미지 이벤트 성공! 유물 보상 플래그 설정 완료.");
        }
    }

    public int GetBattleEndGoldBonus()
    {
        var mysteryRelics = SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList;
        int totalBonus = 0;

        // GameDataManager에 저장된 미지 유물 목록을 스캔
        foreach (var data in mysteryRelics)
        {
        }

        return totalBonus;
    }
}
