/*
 * Sets the shared elite challenge flag and reports success right away, skipping the base effect's
 * deck result display.
 */
using System;
using UnityEngine;
public class EventEffect_EliteChallenge : BaseMysteryEventEffect
{
    // 결과 인덱스 상수
    private const int RESULT_INDEX_SUCCESS = 0;
    
    public override void Apply(Action<int?> onCompleteWithResultIndex, MysteryEventChoice choice)
    {
        SingletonPass<GameDataManager>.instance.isEliteChallenge = true;
        onCompleteWithResultIndex?.Invoke(RESULT_INDEX_SUCCESS);
    }
}
