/*
 * Applies the Vulnerable debuff with value stacks to targets chosen by targetType. The description
 * puts a localized target phrase in front for AllEnemies or Player and uses the bare text
 * otherwise. The player side hits the inherited target, or the first alive enemy if none is set,
 * or all alive enemies, or the user. The enemy side scales stacks by fold: both enemy target types
 * hit the player, and Player hits the enemy itself.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;

public class VulnerableEffect : BuffEffect
{
    [Header("타겟 설정")]
    [SerializeField] private TargetType targetType;

    protected override string DeckDescKey => "Deck_Apply_Vulnerable";

    protected override string description
    {
        get
        {
            // 기본 설명
            string baseDesc = string.Format(
                LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"),
                value
            );

            // 타겟 설명
            string targetDesc = null;
            // SingleEnemy has no case here, so its description gets no target phrase.
            switch (targetType)
            {
                case TargetType.AllEnemies:
                    targetDesc = LocalizationManager.GetTranslation("DeckDesc/Deck_TargetType_AllEnemies");
                    break;
                case TargetType.Player:
                    targetDesc = LocalizationManager.GetTranslation("DeckDesc/Deck_TargetType_Self");
                    break;
            }

            // 결합
            return string.IsNullOrEmpty(targetDesc)
                ? baseDesc
                : $"{targetDesc} {baseDesc}";
        }
    }
    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        StatusBase statusBase = null;
        switch (targetType)
        {
            case TargetType.SingleEnemy:
                // A target already set is reused; otherwise the first alive enemy is chosen and
                // stored in target, so later runs hit it again.
                if (target != null)
                {
                    statusBase = target.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
                    target.StatusMgr.AddBuff(statusBase, value);
                }
                else
                {
                    // Requires at least one alive enemy.
                    target = user.BattleSystem.AliveEnemies[0];

                    // 기본 대미지 취약 효과 적용.
                    statusBase = target.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
                    target.StatusMgr.AddBuff(statusBase, value);
                }

                break;

            case TargetType.AllEnemies:
                foreach (var aliveEnemy in user.BattleSystem.AliveEnemies)
                {
                    statusBase = aliveEnemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
                    aliveEnemy.StatusMgr.AddBuff(statusBase, value);
                }
                break;

            case TargetType.Player:
                statusBase = user.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
                user.StatusMgr.AddBuff(statusBase, value);
                break;
        }

        user.PlayPositiveAnim(null);
        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // The local value shadows the field: value 3 with fold 1.5 gives 4.5, which rounds to 4
        // stacks.
        int value = Mathf.RoundToInt(this.value * fold);
        StatusBase statusBase = null;
        switch (targetType)
        {
            case TargetType.SingleEnemy:
            case TargetType.AllEnemies:
                // Both enemy-targeting types store the player in the shared target field.
                target = enemy.BattleSystem.Player;

                // 기본 대미지 취약 효과 적용.
                statusBase = target.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
                target.StatusMgr.AddBuff(statusBase, value);
                break;

            case TargetType.Player:
                statusBase = enemy.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable);
                enemy.StatusMgr.AddBuff(statusBase, value);
                break;
        }

        yield return new WaitForSeconds(delay);
    }
}
