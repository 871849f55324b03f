using System.Collections.Generic;
using UnityEngine;

public class TemporaryRelicStartHandler : IPostTurnStartHandler
{
    private Player player;
    private List<TemporaryRelicSaveData> relicsData; // 전투 시작 시점에 로드된 유물 목록

    /// <summary>
    /// TemporaryRelicStartHandler의 생성자입니다.
    /// </summary>
    /// <param name="p">플레이어 객체.</param>
    /// <param name="data">미지 이벤트 관리자로부터 로드된 유물 목록.</param>
    public TemporaryRelicStartHandler(Player p, List<TemporaryRelicSaveData> data)
    {
        this.player = p;
        this.relicsData = data;
    }

    /// <summary>
    /// The start-of-battle effect of each saved relic is set up and run. It always returns true.
    /// </summary>
    public bool OnPostTurnStart()
    {
        foreach (var data in this.relicsData)
        {
            // ID를 사용하여 SO 조회
            if (SingletonPass<GameDataManager>.instance.GetMysteryEventRelicSO(data.id) is not TemporaryRelicSO config)
            {
                continue;
            }

            // 효과가 BaseStartBattleEffect인지 확인
            if (config.Effect is BaseStartBattleEffect battleEffect)
            {
                // StartBattleEffect를 초기화합니다.
                battleEffect.Setup(this.player, config.SpawnSprite, null);

                // 쿨타임 관련 초기화가 필요하다면 여기서 호출합니다.
                battleEffect.OnPostTurnStart();
            }
        }

        return true;
    }
}
