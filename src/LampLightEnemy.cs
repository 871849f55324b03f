/*
 * Enemy whose health bar fills instead of draining. It never reports dead, starts at 0 HP, and
 * turns the damage that gets through into healing. TakeDamage runs the usual chain: status
 * modifiers, the enemy modifier, the ability, a minimum of 1, shields, Endurance and Avoidance.
 * Whatever remains goes to ConsumeHP, which calls Heal. Each full MaxHp of healing is taken back
 * off and counted as one Hope on the LampLIghtAbility.
 */
using UnityEngine;
using DG.Tweening;

public class LampLightEnemy : Enemy
{
    private LampLIghtAbility lampLightAbility;

    /// <summary>
    /// Always false, so health reaching any value never counts as a death.
    /// </summary>
    public override bool IsDead => false;

    public override void SetStat(SaveStats enemyStat)
    {
        Stats = enemyStat;

        // HP and the bar both start at 0 and rise as the enemy is hit.
        Stats.SetCurrentHp(0);
        
        UiEntityStatPanel.StatHealthBar.Setup(MaxHp, 0, true);
        
        _descHandler.SetDescAction(SetDescItemList);
        // Heal calls AddHope through this reference whenever HP reaches MaxHp.
        lampLightAbility = AbilityBase as LampLIghtAbility;

        if (spriteRenderer == null)
        {
            spriteRenderer = animator.GetComponent<SpriteRenderer>();
        }
    }

    public override int TakeDamage(int _damage, Entity attacker = null)
    {
        int hitDamage = 0;
        int modifiedDamage = 0; // 상태와 적 수정치를 반영한 데미지를 저장할 변수
        LastAttacker = attacker;
        Enemy enemy = this;

        // ★ 상태 수정치 적용
        modifiedDamage = statusMgr.HasAnyStatus
            ? statusMgr.ApplyTakeDamageMods(_damage)
            : _damage;

        modifiedDamage = GetModifiedTakeDamage(modifiedDamage);
            
        if (enemy != null && enemy.AbilityBase != null)
        {
            modifiedDamage = enemy.AbilityBase.TakeDamageCompute(modifiedDamage);
        }
            
        // The floor is applied before shields. For example, an ability reduction that leaves -3
        // becomes 1.
        if (modifiedDamage < 1)
            modifiedDamage = 1;
        
        // 정면 방패, 주변 방패 적용
        DamageValueHandler(modifiedDamage);
        
        // ★ 인내(Endurance)가 있으면 최종 데미지를 1로 고정
        if (statusMgr.HasBuffType(eBuffType.Endurance) && modifiedDamage > 0)
        {
            modifiedDamage = 1;
        }
        
            // ② **방패가 소비된 후** 남은 데미지(loseHpCount)만큼 HP 감소
        hitDamage = DamageShield(modifiedDamage);
        
        // DamageShield has already run, so only damage left past shields triggers Avoidance. That
        // whole remainder is then dropped and 0 is returned.
        if (hitDamage > 0 && statusMgr.HasBuffType(eBuffType.Avoidance))
        {
            statusMgr.OnEffectActive(eStatusType.Buff, 1);
            return 0;
        }

        ConsumeHP(hitDamage, attacker); 
        
        return hitDamage;
    }

    public override void ConsumeHP(int damage, Entity attacker = null)
    {
        // Zero or negative damage skips the heal, so no heal text or animation plays.
        if (damage <= 0) return;
  
        Heal(this, damage);
    }

    public override void Heal(Entity target, int heal)
    {
        Debug.Log($"Heal {heal}");
        
        Singleton<TextEventManager>.instance.Healing(transform.position, heal);
        animator?.SetTrigger(positiveAnimTrigger);
        
        // The over-max add lets HP pass MaxHp so the overflow can be converted below.
        Stats.AddCurrentHpOverMax(heal);
        UiEntityStatPanel.StatHealthBar?.Heal(heal);

        if (CurrentHp >= MaxHp)
        {
            // Example: MaxHp 10, HP 7, heal 25. HP becomes 32, roundCount is 3, HP drops to 2, the
            // bar is lowered by 30, and 3 Hope is added.
            int roundCount = Mathf.FloorToInt(CurrentHp / MaxHp);
            Stats.AddCurrentHp(roundCount * MaxHp * -1);
            UiEntityStatPanel.StatHealthBar?.TakeDamage(roundCount * MaxHp);
            lampLightAbility.AddHope(roundCount);
        }
    }
}
