/*
 * Passes value and reduceAmount to ApplyDamageReduction on one enemy, all enemies or the caster,
 * as targetType says. When useCondition finds the opponent already chilled, it also adds scrolls
 * or obstacles. The player path takes its target from SetTarget or the first living enemy. The
 * enemy path aims at the player or at itself and scales value and the scroll count by fold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 한파 - 입는 데미지의 n% 만큼 감소, 스크롤 m개 생성
/// </summary>
public class ChillEffect : BuffEffect
{
    [SerializeField] private float reduceAmount = 0.8f;  // 데미지 감소율
    [SerializeField] private TargetType targetType;     // 대상 지정
    [SerializeField] private bool useCondition;         // 조건 확인 여부
    [SerializeField] private int createScrollCount;     // 필드에서 스탯6번 스크롤 수집 삭제 대신 생성하는 오브젝트 갯수

    protected override string DeckDescKey => GetDeckDescKey();
    protected override string description
    {
        // value fills {0} and createScrollCount fills {1}.
        get
        {
            // value 접미사가 붙을 수도 있어서 어쩔 수 없이 사용합니다.
            return string.Format(I2.Loc.LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), value, createScrollCount);
        }
    }
    
    private string GetDeckDescKey()
    {
        // SingleEnemy and any unlisted target type share the default key, split by useCondition.
        switch (targetType)
        {
            case TargetType.Player:
                return "Deck_Apply_Chills_MySelf";
            case TargetType.AllEnemies:
                return "Deck_Apply_Chills_AllEnemies";
            case TargetType.SingleEnemy:
            default:
                return !useCondition ? "Deck_Apply_Chills" : "Deck_Apply_Chills_Conditional";
        }
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var hasTargetDebuff = false;
        Entity checkTarget = null;
        // Guards AliveEnemies[0] below; with no living enemy nothing happens, not even the
        // animation or the wait.
        if (user.BattleSystem.AliveEnemies.Count == 0)
        {
            yield break;
        }

        if (this.useCondition)
        {
            // 타겟이 지정되어 있으면 타겟을, 아니면 첫번째 적을 사용
            checkTarget = this.target != null  ? target: user.BattleSystem.AliveEnemies[0];

            // Checked before the reduction below is applied, so only a Chills debuff that is
            // already present counts.
            if (checkTarget.StatusMgr.HasDebuffType(eDebuffType.Chills))
            {
                hasTargetDebuff = true;
            }
        }
        else
        {
            // Without the condition, the first living enemy is the fallback target and no check is
            // made.
            checkTarget = user.BattleSystem.AliveEnemies[0];
        }

        switch (targetType)
        {
            case TargetType.SingleEnemy:
                if (target != null) // target이 존재하면
                {
                    // A set target takes priority over checkTarget.
                    target.ApplyDamageReduction(this.value, reduceAmount, user);
                }
                else
                {
                    checkTarget.ApplyDamageReduction(this.value, reduceAmount, user);
                }
                break;

            case TargetType.AllEnemies:
                foreach (var enemy in user.BattleSystem.AliveEnemies)
                {
                    enemy.ApplyDamageReduction(this.value, reduceAmount, user);
                }
                break;

            case TargetType.Player:
                user.ApplyDamageReduction(this.value, reduceAmount, user);
                break;
        }

        user.PlayPositiveAnim();

        // Scrolls are requested only when the condition was met and createScrollCount is above
        // zero.
        if (hasTargetDebuff && createScrollCount > 0)
        {
            user.DeckEffectManager.ScrollSpawner.RequestSpawn(createScrollCount);
        }

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var buffValue = Mathf.RoundToInt(this.value * fold);
        // Scroll count scales too: 3 at fold 1.5 is 4.5, which rounds to the even 4.
        var scrollCount = Mathf.RoundToInt(createScrollCount * fold);
        bool hasTargetDebuff = false;
        var user = enemy.BattleSystem.Player;
        if (this.useCondition) {
            // On the enemy side, the condition checks the player's Chills debuff.
            if (user.StatusMgr.HasDebuffType(eDebuffType.Chills)) {
                hasTargetDebuff = true;
            }
        }

        switch (targetType) {
            case TargetType.AllEnemies:
            // Both enemy-facing target types are aimed at the player here.
            case TargetType.SingleEnemy:
                user.ApplyDamageReduction(buffValue, reduceAmount, enemy);
                break;
            case TargetType.Player:
                // Player type means the caster itself, which here is the enemy.
                enemy.ApplyDamageReduction(buffValue, reduceAmount, enemy);
                break;
        }

        if (hasTargetDebuff && scrollCount > 0) {
            // Enemies create obstacles instead of requesting scroll spawns.
            enemy.BattleSystem.CreateObstacles(scrollCount);
        }

        yield return new WaitForSeconds(delay);


    }
}
