/*
 * Attack whose damage grows with collected scrolls: attackValue plus value per scroll, then the
 * usual critical doubling. Both Execute overrides just run the base flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// n개의 스크롤 수집량에 비례해서 공격력 상승, n = value
/// </summary>
public class AttackPerScrollCountEffect : AttackEffect
{
    [SerializeField] private int attackValue;
    protected override string DeckDescKey => "Deck_AttackPerscrollCount";
    protected override string description
    {
        get
        {
            // attackValue fills {0} and value fills {1}.
            return string.Format(I2.Loc.LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), attackValue, value);
        }
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return base.Execute(user, scrollSO);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        yield return base.Execute(enemy, scrollSO, fold);
    }

    protected override int GetDamageAmount(Player user, ScrollSO scrollSO)
    {
        bool isCritical = false;
        // With attackValue 4, value 2 and 5 collected scrolls, this is 14.
        int initialAttack = attackValue + (user.ScrollCollector.TotalCollectCount * value);

        if (user.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (Random.Range(0, 100) < user.CriticalChance) // 치명타 확률 적용
        {
            isCritical = true;
        }

        if (isCritical)
        {
            initialAttack *= 2; // 치명타 시 데미지 두 배 적용
        }

        // Bonuses are added after the doubling here, so they are not doubled: 14 doubles to 28,
        // then bonus 3 gives 31.
        return ApplyCommonDamageBonuses(user, scrollSO, initialAttack);
    }

    protected override int GetDamageAmount(Enemy enemy, ScrollSO scrollSO)
    {
        bool isCritical = false;
        // Enemy damage gets no bonus or relic damage, only the critical roll.
        int initialAttack = attackValue; // 초기 설정값 n

        // 적 플레이어 자체 스크롤 수집 갯수를 참조하지 않는 것 같아서 추가
        if (enemy.ScrollCollector != null)
        {
            // Counts the enemy's own collected scrolls when it has a collector.
            initialAttack += enemy.ScrollCollector.CollectedScrolls.Count * this.value;
        }
        else //혹시 몰라서 넣음
        {
            // Without a collector, it falls back to the player's total collected count.
            initialAttack += enemy.BattleSystem.Player.ScrollCollector.TotalCollectCount * this.value;
        }

        // 각 적의 개별 치명타 계산
        if (enemy.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (UnityEngine.Random.Range(0, 100) < enemy.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            initialAttack *= 2;
        }

        return initialAttack;
    }
}
