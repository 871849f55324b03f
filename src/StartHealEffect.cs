/*
 * At battle start, heals the player by healAmount. As a mystery relic it also shows the battles
 * left for its entry in saved progress.
 */
using UnityEngine;
using System.Linq;

public class StartHealEffect : BaseStartBattleEffect, IMysteryRelicCounter
{
    [SerializeField] private int healAmount;
    [SerializeField] private bool isMysteryRelicField;
    [HideInInspector] public int RelicID { get; set; }
    public bool IsMysteryRelic { get => isMysteryRelicField; set => isMysteryRelicField = value; }
    [HideInInspector] public int BattleBonus { get; set; }

    public override int DisplayCount
    {
        get
        {
            // Relics that are not mystery relics show no count.
            if (!IsMysteryRelic) return 0;

            var myData = SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList
                .Where(data => data.id == RelicID)
                .FirstOrDefault();

            // The count is shown only for a found entry whose nonzero id matches RelicID;
            // otherwise it is 0.
            if (myData.id != 0 && myData.id == RelicID)
            {
                return myData.remainingBattles;
            }

            return 0;
        }
    }

    protected override void ApplyEffect()
    {
        // The player is both the healer and the target.
        player.Heal(player, healAmount);
        PlayRelicIconEffect();
    }
}
