/*
 * Battle-start relic effect that grants a configured buff type and amount to the player through
 * ApplyEffect and plays the icon effect. It also implements IMysteryRelicCounter: when flagged as
 * a mystery relic, DisplayCount looks up its RelicID in the stage progress mystery relic list and
 * shows the remaining battles.
 */
using UnityEngine;

public class GrantBuffOnBattleStartEffect : BaseStartBattleEffect, IMysteryRelicCounter
{
    [Header("부여할 버프")]
    [SerializeField]
    private eBuffType buffTypeToGrant; // 부여할 버프 타입
    [SerializeField]
    private int buffAmount;     // 부여할 버프 수치
    [SerializeField]
    private bool isMysteryRelicField;

    [HideInInspector]
    public int RelicID { get; set; }
    public bool IsMysteryRelic
    {
        get => isMysteryRelicField;
        set => isMysteryRelicField = value;
    }
    [HideInInspector]
    public int BattleBonus { get; set; }

    public override int DisplayCount
    {
        get
        {
            if (!IsMysteryRelic) return 0;

            var relicData = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList, data => data.id == RelicID));
            // The entry must have a nonzero id equal to RelicID before remainingBattles is read;
            // otherwise 0 is shown.
            if (relicData.id != 0 && relicData.id == RelicID)
                return relicData.remainingBattles;

            return 0;
        }
    }

    // 전투 시작 시 호출되는 핵심 효과 로직 (Template Method 구현)
    protected override void ApplyEffect()
    {
        if (player == null) return;

        // 버프 타입에 따른 StatusBase 조회 및 스택 부여
        var statusBase = player.StatusMgr.GetBuffBaseForType(buffTypeToGrant);

        if (statusBase != null)
        {
            player.StatusMgr.AddBuff(statusBase, buffAmount, player);
            PlayRelicIconEffect();
        }
    }
}
