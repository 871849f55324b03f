/*
 * Battle-start relic effect whose ApplyEffect adds addStrength stacks of Strength to the player
 * and plays the icon effect. As an IMysteryRelicCounter, DisplayCount reports remainingBattles
 * from the stage progress mystery relic entry matching RelicID.
 */
using UnityEngine;

public class StrengthOnBattleEffect : BaseStartBattleEffect, IMysteryRelicCounter
{
    [SerializeField]
    private int addStrength;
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
            // The entry needs a nonzero id matching RelicID; any other result shows 0.
            if (relicData.id != 0 && relicData.id == RelicID)
                return relicData.remainingBattles;

            return 0;
        }
    }

    protected override void ApplyEffect()
    {
        player.StatusMgr.AddBuff(player.StatusMgr.GetBuffBaseForType(eBuffType.Strength), addStrength);

        PlayRelicIconEffect();
    }
}
