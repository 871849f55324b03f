/*
 * On battle start, gives every living enemy a configured debuff. As a mystery relic it also shows
 * the battles left for its entry in the saved stage progress.
 */
using System.Linq;
using UnityEngine;

public class DebuffAllEnemiesOnFirstTurnEffect : BaseStartBattleEffect, IMysteryRelicCounter
{
    [SerializeField] private int debuffAmount = 2;
    [SerializeField] private eDebuffType debuffTypeToApply;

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

            // Looks up the saved mystery relic entry whose id equals RelicID.
            var myData = SingletonPass<GameDataManager>.instance.stageProgressData.mysteryRelicList
                .Where(data => data.id == RelicID)
                .FirstOrDefault();

            // The count is shown only for a found entry with a nonzero id; every other case shows
            // 0.
            if (myData.id != 0 && myData.id == RelicID)
            {
                return myData.remainingBattles;
            }

            return 0;
        }
    }

    protected override void ApplyEffect()
    {
        // Enumerates the battle system's alive enemy list directly; with no enemies, nothing is
        // applied and the icon stays silent.
        var enemiesSnapshot = player.BattleSystem.AliveEnemies;
        if (enemiesSnapshot.Count == 0) return;

        foreach (var enemy in enemiesSnapshot)
        {
            var debuff = enemy.StatusMgr.GetDebuffBaseForType(debuffTypeToApply);
            // Each enemy gets debuffAmount stacks, 2 by default, with the player as source.
            enemy.StatusMgr.AddBuff(debuff, debuffAmount, player);
        }

        PlayRelicIconEffect();
    }
}
