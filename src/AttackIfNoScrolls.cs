/*
 * Attack that fires only when no spawned scrolls remain on the field. The player hits every living
 * enemy at once. An enemy attacks the player directly for value times fold, with no critical and
 * no bonuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 필드에 스크롤이 없을 경우 주위 적 전부 공격
/// </summary>
public class AttackIfNoScrolls : AttackEffect
{
    protected override bool allowPierceBuff => false;
    protected override string DeckDescKey => "Deck_AttackIfNoScroll";

    protected override void Initialise(Entity entity, ScrollSO scrollSO)
    {
        hitPattern = new MultiTargetHit();
        base.Initialise(entity, scrollSO);
    }
    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // Runs before the checks below, so damage is computed and any forced critical is used up
        // even when the attack is then skipped.
        Initialise(user, scrollSO);

        ScrollSpawner spawner = user.BattleSystem.ScrollSpawner;

        if (spawner == null)
            yield break;

        if (spawner.SpawnedList.Count > 0)
            yield break;


        var enemies = user.BattleSystem.AliveEnemies;

        if (enemies == null || enemies.Count == 0)
            yield break;


        // There is no Damage > 0 check here, unlike the base Execute.
        yield return ExcuteAction(user);


        yield return new WaitForSeconds(delay);


    }

    public override void OnHit(Player user, Entity target, int baseDamage)
    {
        // Overrides the base to hit all living enemies and start no attached buffs.
        hitPattern.Hit(user, user.BattleSystem.AliveEnemies, baseDamage, hitCount);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        var damageAmount = Mathf.RoundToInt(this.value * fold);

        ScrollSpawner spawner = enemy.BattleSystem.ScrollSpawner;

        if (spawner == null)
        {
            Debug.LogError("ScrollSpawner를 찾을 수 없습니다.");
            yield break;
        }

        // Only an empty field lets the enemy attack; otherwise the coroutine just yields one
        // frame.
        if (spawner.SpawnedList.Count == 0)
        {
            Player targetPlayer = enemy.BattleSystem.Player;
            enemy.Attack(targetPlayer, damageAmount);

            yield return new WaitForSeconds(0.5f);
        }

        yield return null;
    }
}
