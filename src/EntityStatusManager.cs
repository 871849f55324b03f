using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 특정 엔티티에 적용된 모든 버프를 관리하는 컴포넌트입니다. 새로운 디자인 패턴을 사용합니다.
/// 엔티티 프리팹에 이 컴포넌트를 추가하여 버프 시스템을 활성화합니다.
/// ScriptableObject로 생성된 BuffSO 데이터를 실제 게임 로직을 수행하는 런타임 버프 인스턴스(IStatus) 목록에 추가하는 역할
/// 버프나 디버프의 '데이터'와 '로직'을 분리하여 더 유연하고 확장 가능한 버프 시스템을 만듬
/// BuffSO : 버프의 이름, 아이콘 등 정적 데이터를 정의
/// IStatus : 실제 데미지 계산 등 동적인 로직을 담당
/// </summary>
public class EntityStatusManager : MonoBehaviour
{
    [SerializeField] Entity ownerEntity;
    [SerializeField] Transform statusParent;

    BattleSystem battleSystem;

    [Header("버프/디버프 목록")]
    [SerializeField] List<StatusBase> statusDataList = new List<StatusBase>();

    [SerializeField] List<StatusBase> activeStatus = new List<StatusBase>();

    /// <summary>
    /// 현재 버프가 하나라도 적용되어 있는지 확인합니다.
    /// 현재 활성화된 버프 목록이 비어있지 않으면 true를 반환합니다.
    /// 다른 시스템에서 불필요한 버프 계산을 건너뛰는 '최적화'에 필수적입니다.
    /// </summary>
    public bool HasAnyStatus
    {
        get { return activeStatus.Count > 0; }
    }
    public List<StatusBase> ActiveStatus
    {
        get { return activeStatus; }
    }

    private void OnEnable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;
    }

    private void OnDisable()
    {
        I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    /// <summary>
    /// 언어 변경 시 버프/디버프 툴팁 갱신
    /// 현재 표시 중인 버프값 아이콘들을 새 언어로 갱신
    /// </summary>
    private void OnLocalize()
    {
        foreach (StatusBase buff in activeStatus)
        {
            if (!buff.HideIcon)
            {
                PlayerBuffIconManager.instance.UpdateBuffIcon(buff, ownerEntity);
            }
        }
    }

    /// <summary>
    /// 새로운 버프를 적용합니다.
    /// 이미 같은 종류의 버프가 있다면, 지속시간(value)만 갱신합니다.
    /// </summary>
    /// <param name="newStatus">적용할 버프의 '설계도' ScriptableObject</param>
    /// <param name="baseValue">버프의 값</param>
    /// <param name="extraData">이번 버프 스킬에서만 사용할 정보. 없으면 null</param>
    public StatusBase AddBuff(StatusBase newStatus, int baseValue, object extraData = null)
    {
        // --- [디버프 적용 시 면역 체크] ---
        if (newStatus.StatusType == eStatusType.DeBuff)
        {
            // Only a Player owner's relics can block a debuff here. Enemies skip this check, and
            // the caller gets null when it is blocked.
            Player playerTarget = ownerEntity as Player;
            // 해당 디버프의 면역이 준비되어 있다면
            if (playerTarget != null && playerTarget.RelicMgr.CheckAndTriggerImmunity(newStatus.DebuffType))
            {
                return null; // 디버프 적용 차단
            }

            // An active DebuffImmunity buff blocks the debuff and counts itself down once
            // through OnEffectActive.
            if (HasBuffType(eBuffType.DebuffImmunity))
            {
                OnEffectActive(eStatusType.Buff, (int)eBuffType.DebuffImmunity);
                return null;
            }
        }

        // existingStatus stays null when CanStackMultipleIcons is false. Such statuses then always
        // get a new instance and icon, even if one of the same type is active.
        StatusBase existingStatus = null;
        // 겹치는 버프가 있는 지 확인
        if (newStatus.CanStackMultipleIcons)
        {
            // 겹쳐지는 버프일 때
            if (newStatus.StatusType == eStatusType.Buff)
            {
                existingStatus = activeStatus.FirstOrDefault(b => b.StatusType == eStatusType.Buff && b.BuffType == newStatus.BuffType);
            }
            else if (newStatus.StatusType == eStatusType.DeBuff)
            {
                existingStatus = activeStatus.FirstOrDefault(b => b.StatusType == eStatusType.DeBuff && b.DebuffType == newStatus.DebuffType);
            }
        }

        // 첫 번째 있으면 지속시간(value)만 갱신
        if (existingStatus != null)
        {
            // OnApply adds to the existing values rather than replacing them. For example, 3 plus
            // an added 2 gives 5.
            existingStatus.OnApply(baseValue);
            if (!existingStatus.HideIcon)
            {
                PlayerBuffIconManager.instance.UpdateBuffIcon(existingStatus, ownerEntity);
            }
            return existingStatus;
        }

        // 버프 목록에 없으면 새로운 버프 추가
        StatusBase instance = Instantiate(newStatus); // ScriptableObject를 복제하여 인스턴스 생성
        // The template is cloned first, so changes to remainingTurns and baseValue never reach the
        // entry in statusDataList.
        instance.OnInitApply(baseValue, ownerEntity, extraData); // 버프 값 저장
        activeStatus.Add(instance); // 적용 버프 목록에 추가

        // 버프 아이콘 표시
        if (!instance.HideIcon)
        {
            PlayerBuffIconManager.instance.ShowBuffIcon(instance, ownerEntity, statusParent);
        }

        // 적의 '다중버프&침묵'갱신
        battleSystem.ComputeEnemyState();

        // 상태 변경 이벤트 발생
        ownerEntity.StatusChanged();

        // Returns null when blocked, the existing instance when stacked, and otherwise the new
        // instance.
        return instance;
    }

    /// <summary>
    /// 버프 타입으로 버프 ScriptableObject 찾아오기
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public StatusBase GetBuffBaseForType(eBuffType type)
    {
        // Returns null when statusDataList holds no matching template.
        return statusDataList.FirstOrDefault(b => b.StatusType == eStatusType.Buff && b.BuffType == type);
    }

    /// <summary>
    /// 디버프 타입으로 디버프 ScriptableObject 찾아오기
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public StatusBase GetDebuffBaseForType(eDebuffType type)
    {
        return statusDataList.FirstOrDefault(b => b.StatusType == eStatusType.DeBuff && b.DebuffType == type);
    }

    /// <summary>
    /// 특정 종류의 버프를 제거합니다.
    /// </summary>
    public void RemoveBuff(eBuffType type)
    {
        // Only the first active instance of this type is removed. Any others stay. The icon is
        // hidden before OnRemove and before removal from the list.
        StatusBase statusToRemove = activeStatus.FirstOrDefault(b => b.StatusType == eStatusType.Buff && b.BuffType == type);
        if (statusToRemove != null)
        {
            // 버프 아이콘부터 제거
            if (!statusToRemove.HideIcon)
            {
                PlayerBuffIconManager.instance.HideBuffIcon(statusToRemove, ownerEntity);
            }
            statusToRemove.OnRemove();
            activeStatus.Remove(statusToRemove);

            // 상태 변경 이벤트 발생
            ownerEntity.StatusChanged();
        }
    }

    #region Buff 작동 부분
    /// <summary>
    /// 턴 시작 시 호출하여 OnTurnStart 버프를 틱(tick) 처리합니다.
    /// </summary>
    public void OnTurnStart()
    {
        ProcessBuffTicks(eBuffTickTiming.OnTurnStart);
    }

    /// <summary>
    /// 턴 종료 시 호출하여 OnTurnEnd 버프를 틱(tick) 처리합니다.
    /// </summary>
    public void OnTurnEnd()
    {
        ProcessBuffTicks(eBuffTickTiming.OnTurnEnd);
    }

    /// <summary>
    /// 내 턴이 시작될 때 OnMyTurnStart 버프를 틱 처리합니다.
    /// </summary>
    public void OnMyTurnStart()
    {
        ProcessBuffTicks(eBuffTickTiming.OnMyTurnStart);
    }

    /// <summary>
    /// 내 턴이 종료될 때 OnMyTurnEnd 버프를 틱 처리합니다.
    /// </summary>
    public void OnMyTurnEnd()
    {
        ProcessBuffTicks(eBuffTickTiming.OnMyTurnEnd);
    }


    /// <summary>
    /// 피격 시 호출하여 OnTakeDamage 버프를 틱(tick) 처리합니다.
    /// </summary>
    public void OnTakeDamage()
    {
        ProcessBuffTicks(eBuffTickTiming.OnTakeDamage);
    }

    /// <summary>
    /// 피해 입힐 시 호출하여 OnCauseDamage 버프를 틱(tick) 처리합니다.
    /// </summary>
    public void OnCauseDamage()
    {
        ProcessBuffTicks(eBuffTickTiming.OnCauseDamage);
    }
    #endregion

    #region 버프가 발동될 때 작동하는 부분
    /// <summary>
    /// 버프의 발동 시점이 되었을 때 호출, 효과를 발동시키고 턴 감소 처리
    /// </summary>
    /// <param name="type">버프 종류</param>
    /// <param name="index">버프/디버프에 따른 각각의 타입 인덱스</param>
    public void OnEffectActive(eStatusType type, int index)
    {
        // index is the int value of eBuffType or of eDebuffType, depending on type. A status of
        // that type must already be in activeStatus.
        int indexInList;
        
        // 버프일 때
        if (type == eStatusType.Buff)
        {
            // Buff 타입 버프 목록 찾기
            indexInList = activeStatus.FindIndex(buff => buff.StatusType == type && (int)buff.BuffType == index);

            // 파티클 작동
            PlayBuffParticle((eBuffType)index);
        }
        else
        {
            // DeBuff 타입 버프 목록 찾기
            indexInList = activeStatus.FindIndex(buff => buff.StatusType == type && (int)buff.DebuffType == index);

            // 파티클 작동
            PlayDebuffParticle((eDebuffType)index);
        }
                    
        // 턴 감소
        bool expired = activeStatus[indexInList].TurnDown();
        // The particle has already played, so the effect shows even on the turn it expires.
        if (expired)
        {
            // 만료되면 아이콘 제거
            if (!activeStatus[indexInList].HideIcon)
            {
                PlayerBuffIconManager.instance.HideBuffIcon(activeStatus[indexInList], ownerEntity);
            }
            activeStatus[indexInList].OnRemove();
            activeStatus.RemoveAt(indexInList);
        }
        else
        {
            // 갱신
            if (!activeStatus[indexInList].HideIcon)
            {
                PlayerBuffIconManager.instance.UpdateBuffIcon(activeStatus[indexInList], ownerEntity);
            }
        }
    }
    #endregion

    /// <summary>
    /// 모드 버프를 연산하는 메서드.
    /// ScriptableObject의 메서드가 아닌, 여러 버프의 효과를 종합하여 최종 값을 계산하는 역할
    /// 현재 보유한 모든 버프(IStatus 객체들)에게 "내 계산에 영향 줘?"라고 묻고, 대답들을 종합하여 적용
    /// 외부에서 "공격력 어떻게 계산해?"라고 물으면, EntityStatusManager가 다른 함수를 부르는게 아닌, ApplyDamageMods를 계산함
    /// ApplyDamageMods는 현재 가지고 있는 모든 버프들을 순회해, 함수 내부에서 버프들의 ModifyDamage를 호출
    /// 각각의 버프가 현재 데미지 값을 받아서 자신의 효과(예: 힘 버프면 데미지 증가, 약화 버프면 데미지 감소)를 적용한 뒤, 다시 최종 값을 계산함
    /// 모든 버프를 통과하면서 값이 조정되며(체인 방식), 이를 ApplyDamageMods가 받아 최종 결과를 완성하여 반환. 
    /// </summary>
    /// <param name="damage">기본 데미지</param>
    /// <returns></returns>
    public int ApplyDamageMods(int damage, Entity target = null)
    {
        // 자신에게 공격할 때 혹은 엔티티가 버프를 하나도 가지고 있지 않으면 버프 계산을 진행 하지 않음
        if (target == ownerEntity || !HasAnyStatus)
        {
            // Self-targeted damage, and owners with no statuses, bypass every modifier.
            return damage;
        }

        int currentDamage = damage;
        // Modifiers chain in activeStatus order. If one adds 2 and another doubles, 5 becomes 14
        // in that order and 12 in reverse.
        foreach (var buff in activeStatus)
        {
            // 각 버프는 현재 데미지 값과, 맞는 엔티티 정보인 target을 받아서 자신의 로직에 따라 값을 변경
            currentDamage = buff.ModifyDamage(currentDamage, target);
        }
        return currentDamage;
    }

    /// <summary>
    /// 적이 피해를 받을 때 작동하는 버프
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public int ApplyTakeDamageMods(int damage)
    {
        // 예: 빙의가 데미지를 늘림
        int currentDamage = damage;
        foreach (var buff in activeStatus)
        {
            currentDamage = buff.ModifyTakeDamage(currentDamage);
        }

        // 한 번에 하나씩 효과 적용
        OnTakeDamage();

        return currentDamage;
    }

    /// <summary>
    /// 유저가 방어도를 얻을 때 작동하는 버프
    /// </summary>
    /// <param name="shield"></param>
    /// <returns></returns>
    public int ApplyShieldMods(int shield)
    {
        // 예: 석화가 방어도를 늘림
        int currentShield = shield;
        bool isShieldAmplify = false;
        // finalModifier sums the fractions removed. Each DebuffBreak adds 1 - Ratio, so two at 0.9
        // add 0.2.
        float finalModifier = 0f;

        // 리스트 순회 중 삭제를 방지하기 위해 .ToList() 사용
        foreach (var buff in activeStatus.ToList())
        {
            // 1. 파훼기(DebuffBreak): 가산 처리
            if (buff is DebuffBreak breakBuff)
            {
                // 10%를 깎는다는 것은 최종계산에서 0.9(90%)를 곱하는 것과 같음
                finalModifier += (1.0f - breakBuff.Ratio); 
            }
            // 2. 증폭 버프: 중복 적용 방지
            else if (buff is BuffShieldAmplify)
            {
                // Only the first BuffShieldAmplify applies. Further copies are ignored.
                if (!isShieldAmplify)
                {
                    currentShield = buff.ModifyShield(currentShield);
                    isShieldAmplify = true;
                }
            }
            // 3. 일반 곱, 덧셈 버프 처리
            else
            {
                currentShield = buff.ModifyShield(currentShield);
            }
        }

        Player player = ownerEntity as Player;
        if (player != null)
        {
            ReduceProtectionEffect relic = player.RelicMgr.GetRelic<ReduceProtectionEffect>();
            if (relic != null)
            {
                float finalRate = relic.GetCurrentReductionRate();
                // The relic rate joins the same sum as DebuffBreak, so the two stack additively
                // rather than multiplying.
                finalModifier += finalRate;
            }
        }


        // 감소량 계산 및 적용 (MidpointRounding.AwayFromZero로 반올림)
        if (finalModifier > 0)
        {
            // 100% 이상 깎일 수 없도록 제한 (방어막 붕괴)
            finalModifier = Mathf.Min(finalModifier, 1f);
            // finalModifier is capped at 1, so the factor stays between 0 and 1. For example, 10 *
            // (1 - 0.25) = 7.5, which rounds to 8.
            currentShield = (int)System.Math.Round(currentShield * (1.0f - finalModifier), MidpointRounding.AwayFromZero);
        }

        // 최종 값이 0 미만이 되지 않도록 처리
        if (currentShield < 0) currentShield = 0;
        Debug.Log(currentShield);
        return currentShield;
    }

    /// <summary>
    /// 근력 변동 시 작동하는 버프
    /// </summary>
    /// <param name="power"></param>
    /// <returns></returns>
    public int ApplyPowerGainedMods(int power)
    {
        // 예: 제국의 횡포
        int currentPower = power;
        bool isStrengthAmplify = false;
        foreach (var buff in activeStatus)
        {
            if (buff is BuffStrengthAmplify)
            {
                // Only the first BuffStrengthAmplify applies. Further copies are ignored.
                if (!isStrengthAmplify)
                {
                    currentPower = buff.ModifyPowerGained(currentPower);
                    isStrengthAmplify = true;
                }
            }
            else
            {
                currentPower = buff.ModifyPowerGained(currentPower);
            }
        }

        return currentPower;
    }

    /// <summary>
    /// 특정 유형의 버프가 있는지 확인합니다. (예: 침묵 상태 체크)
    /// 새로운 시스템 사용
    /// </summary>
    public bool HasBuffType(eBuffType type)
    {
        return activeStatus.Any(buff => buff.StatusType == eStatusType.Buff && buff.BuffType == type);
    }

    public int GetBuffValue(eBuffType type)
    {
        if (HasBuffType(type))
        {
            // Returns the first matching instance's BaseValue, or 0 when none is active.
            StatusBase buff = activeStatus.Find(buff => buff.StatusType == eStatusType.Buff && buff.BuffType == type);
            return buff.BaseValue;
        }
        else
            return 0;
    }

    /// <summary>
    /// 특정 유형의 디버프가 있는지 확인합니다. (예: 침묵 상태 체크)
    /// 새로운 시스템 사용
    /// </summary>
    public bool HasDebuffType(eDebuffType type)
    {
        return activeStatus.Any(buff => buff.StatusType == eStatusType.DeBuff && buff.DebuffType == type);
    }

    public int GetDebuffValue(eDebuffType type)
    {
        if (HasDebuffType(type))
        {
            var buff = activeStatus.Find(buff => buff.StatusType == eStatusType.DeBuff && buff.DebuffType == type);
            if (buff == null)
            {
                return 0;
            }

            return buff.BaseValue;
        }
        else
            return 0;
    }

	/// <summary>
	/// 해당 디버프가 실제로 활성화되어 리스트에 존재하는지 확인하고, 인스턴스를 반환
	/// </summary>
	public StatusBase GetActiveDebuffInstance(eDebuffType type)
	{
		return activeStatus.FirstOrDefault(b => b.StatusType == eStatusType.DeBuff && b.DebuffType == type);
	}

	/// <summary>
	/// [제네릭] 특정 타입의 IStatus를 상속받은 버프를 찾습니다.
	/// 예: TryGetBuff<BuffInvincible>(out var findBuff)
	/// </summary>
	public bool TryGetBuff<T>(out T foundBuff) where T : class
    {
        // activeStatus에서 T 타입으로 캐스팅 가능한 첫 번째 요소를 찾음
        foundBuff = activeStatus.OfType<T>().FirstOrDefault();
        // OfType also matches subclasses of T and returns the first in activeStatus order.
        return foundBuff != null;
    }

    /// <summary>
    /// 버프 이펙트(파티클과 사운드)
    /// </summary>
    /// <param name="type"></param>
    public void PlayBuffParticle(eBuffType type)
    {
        // Requires a matching active buff, because Find's result is used directly.
        activeStatus.Find(buff => buff.StatusType == eStatusType.Buff && buff.BuffType == type).PlayEffect();
    }

    /// <summary>
    /// 디버프 이펙트(파티클과 사운드)
    /// </summary>
    /// <param name="type"></param>
    public void PlayDebuffParticle(eDebuffType type)
    {
        activeStatus.Find(buff => buff.StatusType == eStatusType.DeBuff && buff.DebuffType == type).PlayEffect();
    }

    /// <summary>
    /// [핵심 로직] 지정된 시점의 버프 틱을 처리합니다.
    /// 스태킹 정책을 먼저 확인하여 효율적으로 처리합니다.
    /// </summary>
    /// <param name="timing">현재 발동할 버프 타이밍</param>
    private void ProcessBuffTicks(eBuffTickTiming timing)
    {
        // 1. 현재 타이밍에 해당하는 버프들을 효과 이름으로 그룹화
        // 예: "출혈" 스킬에서 온 버프 그룹, "방벽" 스킬에서 온 버프 그룹
        var groupsToProcess = activeStatus
            .Where(b => b.TickTiming == timing)
            .ToList() // 그룹화 전에 리스트를 복사하여 안전하게 작업
            .GroupBy(b => b.StatusType == eStatusType.Buff ? (object)b.BuffType : b.DebuffType);

        foreach (var group in groupsToProcess)
        {
            // 2. 그룹의 첫 번째 버프에게서 스태킹 정책을 가져옴 (정책은 같다고 가정)
            eBuffStackingBehavior policy = group.First().StatusSO.StackingBehavior;

            // 3. 정책에 따라 다르게 처리
            if (policy == eBuffStackingBehavior.NewInstanceFIFO)
            {
                // 3-A. FIFO 정책: 그룹의 첫 번째 버프만 틱 처리
                StatusBase buffToProcess = group.First();
                // FIFO ticks only the earliest-added instance, since AddBuff appends new ones at
                // the end.
                TickAndRemoveIfExpired(buffToProcess);
            }
            else // Individual 정책
            {
                // 3-B. 개별 틱 정책: 그룹에 속한 모든 버프를 틱 처리
                foreach (StatusBase statusInstance in group.ToList())
                {
                    TickAndRemoveIfExpired(statusInstance);
                }
            }
        }

        // battleSystem can be null here. AddBuff, by contrast, calls it unchecked.
        if (battleSystem != null)
            battleSystem.ComputeEnemyState();
        ownerEntity.StatusChanged();
    }

    /// <summary>
    /// 버프 객체 하나를 틱 처리하고, 만료되었는지 검사하여 제거합니다.
    /// </summary>
    /// <param name="buff">처리할 버프 객체</param>
    private void TickAndRemoveIfExpired(StatusBase buff)
    {
        // Skips an instance already removed earlier in the same pass.
        if (!activeStatus.Contains(buff)) return;

        // The effect fires before the count drops, so it also fires on the final turn.
        buff.StatusEffect(); // 1. 효과 발동

        bool expired = buff.TurnDown(); // 2. 턴 감소 및 만료 확인

        if (expired) // 3. 만료되면 목록에서 제거
        {
            if (!buff.HideIcon)
            {
                PlayerBuffIconManager.instance.HideBuffIcon(buff, ownerEntity);
            }
            buff.OnRemove();
            activeStatus.Remove(buff);
        }
        else
        {
            if (!buff.HideIcon)
            {
                PlayerBuffIconManager.instance.UpdateBuffIcon(buff, ownerEntity);
            }
        }
    }

    /// <summary>
    /// 디버프의 추가 효과 실행(농약 & 출혈)
    /// </summary>
    public void ExcuteDebuff()
    {
        if (HasDebuffType(eDebuffType.Poison))
        {
            // Poison deals its current value, then counts down through OnEffectActive.
            ownerEntity.DebuffTakeDamage(GetDebuffValue(eDebuffType.Poison));
            OnEffectActive(eStatusType.DeBuff, (int)eDebuffType.Poison);
        }

        if (HasDebuffType(eDebuffType.Bleeding))
        {
            // Bleeding is skipped when Poison has already killed the owner.
            if (!ownerEntity.IsDead)
            {
                ownerEntity.DebuffTakeDamage(2);
                OnEffectActive(eStatusType.DeBuff, (int)eDebuffType.Bleeding);

                // 목숨 관련 업적
                if (ownerEntity.IsDead && ownerEntity.IsPlayer)
                {
                    // The achievement unlocks only when Bleeding is what kills a player.
                    SteamAchievements.Unlock(eAchievement.EnemyAbilities_Fish_1);
                }
            }
        }
    }
	public void ExcuteDisarray()
	{
        if (HasDebuffType(eDebuffType.Disarray))
        {
		    OnEffectActive(eStatusType.DeBuff, (int)eDebuffType.Disarray);
        }
	}
	#region 기본 버프/디버프 처리

	/// <summary>
	/// BattleSystem 주입
	/// </summary>
	public void SetBattleSystem(BattleSystem bs)
    {
        battleSystem = bs;
    }
    #endregion
}
