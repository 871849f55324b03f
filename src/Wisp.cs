/*
 * Summoned wisp that attacks once each turn while it has turns left. Setup records the starting
 * turns for the turn bar, after a relic extension for player-owned wisps. SummonAction lowers the
 * bar and attacks. ForceAttackOnce hits the first alive enemy for a player-owned wisp, or the
 * player for an enemy-owned one, and then notifies the owner.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 위습 소환수 구현체
/// </summary>
public class Wisp : SummonedEntity
{
    private const string attackTrigger = "Attack";

    [SerializeField] private HealthBar turnHealthBar;
    [SerializeField] private UIEntityStatPanel statPanel;

    [Header("공격 hit 프리팹")]
    [SerializeField]private GameObject hitPrefab;
    [Header("공격 hit Sound")]
    [SerializeField]private AudioClip hitSound;

    private int initialTurns;

    /// <summary>
    /// 위습 초기화 함수
    /// </summary>
    public override void Setup(Player _owner, int duration, int damage)
    {
        base.Setup(_owner, duration, damage);
        
        // Only player-owned wisps get the relic bonus. initialTurns is read afterwards, so a
        // duration of 3 with a bonus of 1 shows 4/4.
        var extendEffectRelic = ownerPlayer.RelicMgr.GetRelic<ExtendWispDurationEffect>();
        if (extendEffectRelic != null)
        {
            ExtendDuration(extendEffectRelic.DurationBonus);
            extendEffectRelic.PlayRelicIconEffect();
        }

        this.initialTurns = remainingTurns;

        if (turnHealthBar != null)
        {
            turnHealthBar.Setup(initialTurns, remainingTurns);
        }

        statPanel.ShowPower(damage);    //힘 정보 표시
    }

    public override void Setup(Enemy _owner, int duration, int damage)
    {
        base.Setup(_owner, duration, damage);

        this.initialTurns = remainingTurns;

        if (turnHealthBar != null)
        {
            turnHealthBar.Setup(initialTurns, remainingTurns);
        }

        statPanel.ShowPower(damage);    //힘 정보 표시
    }

    /// <summary>
    /// 플레이어 턴 종료시 행동
    /// </summary>
    protected override void SummonAction()
    {
        if (turnHealthBar != null)
        {
            // The bar drops by one on every action.
            turnHealthBar.TakeDamage(1);
        }

        // The base SummonTurn lowers remainingTurns first and calls this only at 0 or above, so a
        // wisp on 1 turn still attacks at 0.
        if (remainingTurns < 0)     //위습 0턴은 1회 공격기회가 있는 턴
        {
            return;
        }

        ForceAttackOnce();
    }

    public void IncreaseDamage(int amount)
    {
        damage += amount;
        damage_Txt.text = damage.ToString();
        statPanel.BuffPower(damage);

        // The achievement needs 10 or more damage and counts only for player-owned wisps.
        if (damage >= 10 && isOwnerPlayer)
        {
            //스팀 업적
            SteamAchievements.Unlock(eAchievement.Battle_Wisps_13);
        }
    }

    public void ForceAttackOnce()
    {
        Entity target = null;

        if(isOwnerPlayer)
        {
            // With no enemies left there is no attack and no notification.
            if (ownerPlayer.BattleSystem.AliveEnemies.Count <= 0)
                return;

            // Always targets the first alive enemy.
            target = ownerPlayer.BattleSystem.AliveEnemies[0];

            animator.SetTrigger(attackTrigger);
            Attack(target);

            ownerPlayer.SummonerAttackExecuted();
        }
        else
        {
            // Enemy-owned wisps always attack the player.
            target = ownerPlayer;

            animator.SetTrigger(attackTrigger);
            Attack(target);

            ownerEnemy.SummonerAttackExecuted();
        }

        
    }

    private void Attack(Entity target)
    {
        target.TakeDamage(damage, null);

        if (hitPrefab != null)
        {
            // The hit effect and sound play only when a prefab is assigned.
            target.PlayEffect(hitPrefab, 0.5f);
            AudioController.PlaySound(hitSound, 0.6f);
        }
    }

    protected override void SetDescItemList()
    {
        var titleString = I2.Loc.LocalizationManager.GetTranslation("InfoDesc/PatternTitle_Wisp");
        // The format gets the remaining turns first, then the damage.
        var desc = string.Format(I2.Loc.LocalizationManager.GetTranslation("InfoDesc/PatternTitle_ActionDesc"), remainingTurns, damage);

        // Cleared so that opening the popup again does not repeat the entry.
        descList.Clear();
        descList.Add(new Description(titleString, desc));

        base.SetDescItemList();
    }
}
