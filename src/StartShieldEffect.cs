/*
 * Battle-start relic effect whose ApplyEffect adds shieldAmount shield to the player. As an
 * IMysteryRelicCounter, DisplayCount returns 0 unless the relic is flagged as a mystery relic and
 * the stage progress mystery relic list holds an entry with a nonzero id equal to RelicID, whose
 * remainingBattles it returns.
 */
using UnityEngine;

public class StartShieldEffect : BaseStartBattleEffect, IMysteryRelicCounter
{
    [SerializeField]
    private int shieldAmount;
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
            if (relicData.id != 0 && relicData.id == RelicID)
                return relicData.remainingBattles;

            return 0;
        }
    }

    protected override void ApplyEffect()
    {
        player.AddShield(shieldAmount);
    }
}
