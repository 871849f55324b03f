/*
 * Base attack effect. Initialise runs the pre-attack modifiers from the caster's statuses and
 * computes Damage. Execute then hands Damage to the shoot pattern for a player, or calls OnHit
 * directly against the player for an enemy. OnHit applies the hit pattern and starts each attached
 * buff as its own coroutine aimed at the hit target. The hit pattern's completion callback sets
 * IsExcutedAction, which the enemy path waits on; ResetAction clears it again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 공격 효과, 공격 이벤트 전달
/// </summary>
[System.Serializable]
public class AttackEffect : BaseDeckEffect             // attack to enemy
{
    /// <summary>
    /// Serialized by reference so each entry keeps its concrete BuffEffect subtype.
    /// </summary>
    [SerializeReference] protected List<BuffEffect> buffs = new List<BuffEffect>();
    public List<BuffEffect> Buffs => buffs;

    protected int hitCount = 1; // 히트 수

    public int Damage { get; private set; } // 최종 스탯 반영 후 데미지

    public bool IsExcutedAction { get; protected set; }


    protected IShootPattern shootPattern = new SingleShootPattern();
    protected HitPattern hitPattern = new SingleHit();
    protected virtual bool allowPierceBuff => true;

    public bool AllowPierceBuff => allowPierceBuff;

    public IPassThroughPattern PassThroughStrategy { get; protected set; } = new NoPassThrough();
    public override string Description => description + buffsDesc;
    protected override string DeckDescKey => "Deck_Attack";

    private string buffsDesc => BuffsDesc();

    /// <summary>
    /// The first entry is also prefixed with a separator, so buffs A and B give ", A, B", ready to
    /// append to the attack text. With no buffs the result is an empty string.
    /// </summary>
    public string BuffsDesc()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < buffs.Count; i++)
        {
            if (i == 0)
            {
                sb.Append(", ");
            }
            string buffDesc = buffs[i].Description;

            sb.Append(buffDesc);

            // 마지막 요소가 아닐 때만 쉼표 추가
            if (i < buffs.Count - 1)
            {
                sb.Append(", ");
            }
        }

        return sb.ToString();
    }

    public void SetPassThroughStrategy(IPassThroughPattern strategy)
    {
        PassThroughStrategy = strategy;
    }

    protected virtual void Initialise(Entity entity, ScrollSO scrollSO)
    {
        // Reset on every run, so a strategy from a previous attack does not carry over.
        PassThroughStrategy = new NoPassThrough();

        // ToList takes a snapshot, so the loop walks the statuses present at this moment.
        // Modifiers run before damage is computed, so anything they change on this effect is in
        // place when GetDamageAmount reads it.
        foreach (var preBuff in entity.StatusMgr.ActiveStatus.OfType<IPreAttackModifier>().ToList())
        {
            preBuff.ModifyAttack(this, scrollSO);
        }

        if (entity is Player user)
        {
            Damage = GetDamageAmount(user, scrollSO);
        }
        else if (entity is Enemy enemy)
        {
            Damage = GetDamageAmount(enemy, scrollSO);
        }

        hitPattern.OnCompleteHit = () =>
        {
            ExcutedAction();
        };
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        Initialise(user, scrollSO);

        if (Damage > 0)
        {
            yield return ExcuteAction(user);
        }
        else
        {
            user.PlayPositiveAnim();
        }

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0F)
    {
        Initialise(enemy, scrollSO);

        // Fold scales the finished damage, critical included. Damage 8 at fold 1.5 becomes 12, and
        // an exact half such as 10.5 rounds to the even 10.
        Damage = Mathf.RoundToInt(Damage * fold);

        // Unlike the player path, no delay is waited when damage comes to zero or less.
        if (Damage > 0)
        {
            yield return ExcuteAction(enemy, fold);
            yield return new WaitForSeconds(delay);
        }

    }


    protected virtual IEnumerator ExcuteAction(Player user)
    {
        yield return shootPattern.Execute(user, this, Damage);
    }

    protected virtual IEnumerator ExcuteAction(Enemy enemy, float fold = 1.0f)
    {
        OnHit(enemy, enemy.BattleSystem.Player, Damage, fold);
        // Blocks until the hit pattern's completion callback, set in Initialise, raises the flag.
        yield return new WaitUntil(() => IsExcutedAction);
    }

    public virtual Entity GetTarget(List<Enemy> alives)
    {
        return FirstAliveSelector.SelectTarget(alives);
    }

    public virtual void OnHit(Player user, Entity target, int damage)
    {

        hitPattern.Hit(user, target, damage, hitCount);

        foreach (var buff in buffs)
        {
            buff.SetTarget(target);
            // Buff coroutines are started but not awaited, so they run alongside the rest of the
            // attack.
            user.StartCoroutine(buff.Execute(user));
        }

    }

    public virtual void OnHit(Enemy enemy, Entity target, int damage, float fold = 1f)
    {
        hitPattern.Hit(enemy, target, damage, hitCount);

        foreach (var buff in buffs)
        {
            buff.SetTarget(target);
            enemy.StartCoroutine(buff.Execute(enemy, null, fold));
        }
    }


    protected virtual int GetDamageAmount(Player user, ScrollSO scrollSO)
    {
        bool isCritical = false;
        int initialAttack = this.value;                     // 초기 설정값 n
        // Bonuses are added before the critical doubling: value 10 with bonus 3 and relic 2 gives
        // 15, or 30 on a critical.
        initialAttack = ApplyCommonDamageBonuses(user, scrollSO, initialAttack);

        // A stored forced critical is used up first; the chance is rolled only when there is none.
        // Random.Range(0, 100) gives 0 to 99, so CriticalChance 25 hits on 25 of the 100 outcomes.
        if (user.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (Random.Range(0, 100) < user.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            initialAttack *= 2;
        }

        return initialAttack;
    }

    /// <summary>
    /// Enemy damage uses only value and its own critical roll, with no bonus or relic damage.
    /// </summary>
    protected virtual int GetDamageAmount(Enemy enemy, ScrollSO scrollSO)
    {
        bool isCritical = false;
        int initialAttack = value;                     // 초기 설정값 n

        // 각 적의 개별 치명타 계산
        if (enemy.ConsumeForceCritical())
        {
            isCritical = true;
        }
        else if (Random.Range(0, 100) < enemy.CriticalChance)
        {
            isCritical = true;
        }

        if (isCritical)
        {
            initialAttack *= 2;
        }

        return initialAttack;
    }

    protected int ApplyCommonDamageBonuses(Player user, ScrollSO scrollSO, int initialDamage)
    {
        return initialDamage +
               user.GetBonusDamage(scrollSO) +
               user.GetRelicDamage(scrollSO);
    }

    public virtual void ResetAction()
    {
        IsExcutedAction = false;
    }

    public virtual void ExcutedAction() {
        IsExcutedAction = true;
    }


}
