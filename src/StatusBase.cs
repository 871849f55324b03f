using UnityEngine;

public class StatusBase : MonoBehaviour
{
	[SerializeField] private BuffSO statusSO;   // 이 버프 인스턴스가 어떤 버프인지 정의하는 원본 데이터
    protected int remainingTurns; // 버프/디버프의 남은 턴 수
    protected int baseValue;      // 버프/디버프의 수치

    protected Entity owner;       // 버프 주인

    // 버프 데이터(SO)에 대한 쉬운 접근을 위한 프로퍼티들
    public BuffSO StatusSO => statusSO;

    public eStatusType StatusType => statusSO.StatusType;
    public eBuffType BuffType => statusSO.BuffType;
    public eDebuffType DebuffType => statusSO.DebuffType;
    public eBuffTickTiming TickTiming => statusSO.TickTiming;
    public string DisplayName => statusSO.DisplayName;
    public Sprite BuffIcon => statusSO.BuffIcon;
    public Sprite BuffWhiteIcon => statusSO.BuffWhiteIcon;
    /// <summary>
    /// Zero or fewer remaining turns counts as expired.
    /// </summary>
    public bool IsExpired => remainingTurns <= 0;

    public bool IsDisplayTurn => statusSO.IsDisplayTurn;
    public bool HideIcon => statusSO.HideIcon;
    public virtual bool ShowIconOnly => statusSO.ShowIconOnly;
    public bool CanStackMultipleIcons => statusSO.CanStackMultipleIcons;

    public GameObject EffectObj => statusSO.EffectObj;
    public AudioClip EffectSound => statusSO.EffectSound;
    public Entity Owner => owner;
    public int BaseValue => baseValue;


    #region Buff 연산에 영향을 주는 가상 메서드들

    /// <summary>
    /// 데미지를 줄 때 변동값을 반환하는 메서드, 변경 전 값을 가져옴
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public virtual int ModifyDamage(int damage, Entity target = null)
    {
        return damage;
    }

    /// <summary>
    /// 데미지를 받을 때 변동값을 반환하는 메서드, 변경 전 값을 가져옴
    /// </summary>
    /// <param name="damage"></param>
    /// <returns></returns>
    public virtual int ModifyTakeDamage(int damage, Entity attacker = null)
    {
        return damage;
    }

    /// <summary>
    /// 근력변동 시 변동값을 반환하는 메서드, 변경 전 값을 가져옴
    /// </summary>
    /// <param name="power"></param>
    /// <returns></returns>
    public virtual int ModifyPowerGained(int power)
    {
        return power;
    }

    /// <summary>
    /// 방어도를 획득 시 변동값을 반환하는 메서드, 변경 전 값을 가져옴
    /// </summary>
    public virtual int ModifyShield(int shield)
    {
        return shield;
    }

    protected virtual void SubscribeToPlayerEvents(Player player) { }

    protected virtual void UnsubscribeFromPlayerEvents(Player player) { }

    protected virtual void SubscribeToPlayerEvents(Enemy enemy) { }

    protected virtual void UnsubscribeFromPlayerEvents(Enemy enemy) { }

    #endregion

    /// <summary>
    /// statusDataList에 있는 버프에 수치를 부여하는 초기화용 함수
    /// </summary>
    /// <param name="baseValue">버프의 지속 시간</param>
    /// <param name="owner">버프의 주인</param>
    public virtual void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        this.owner = owner;
        this.baseValue = baseValue;
        // Non-turn-display statuses get remainingTurns of 1, so a single TurnDown expires them.
        // baseValue keeps their magnitude.
        if (IsDisplayTurn)
            remainingTurns = baseValue;
        else
            remainingTurns = 1;
    }

    /// <summary>
    /// AddBuff할 때 부여하는 초기화용 함수(수치에 + 됨)
    /// </summary>
    /// <param name="baseValue">버프의 지속 시간</param>
    public virtual void OnApply(int baseValue)
    {
        // Stacking adds to both counters. A turn-display status at 3 that receives 2 ends with
        // baseValue and remainingTurns both at 5.
        this.baseValue += baseValue;
        if (IsDisplayTurn)
            remainingTurns += baseValue;
        else
            remainingTurns = 1;
    }

    #region 추가 이펙트
    /// <summary>
    /// 이펙트 사운드와 이펙트 오브젝트 출력 함수
    /// </summary>
    public void PlayEffect()
    {
        if (EffectSound != null)
        {
            AudioController.PlaySound(EffectSound);
        }

        if (EffectObj != null)
        {
            // The effect object is parented to the owner, so it follows the owner's transform.
            Instantiate(EffectObj, owner.transform);
        }
    }
    #endregion


    /// <summary>
	/// 버프/디버프가 발동됬을 때 실행되는 함수
	/// </summary>
	public virtual void StatusEffect() { }

    /// <summary>
    /// 디스플레이 표시 숫자를 가져오는 함수
    /// 중독 & 독 같이 지속해서 표시하지 않는 종류의 버프는 1로 표시
    /// </summary>
    /// <returns></returns>
    public virtual int GetDisplayValue()
	{
		// Value-type statuses show baseValue. Turn-display statuses show the turns left.
		if (!IsDisplayTurn)
		{
			return baseValue;
		}
		else
		{
			return remainingTurns;
		}
	}
	
	/// <summary>
	/// 버프에 남은 턴 감소시키는 함수
	/// </summary>
	/// <returns></returns>
	public virtual bool TurnDown()
	{
		// Turn-display statuses lower both counters together. Others lower only remainingTurns.
		remainingTurns--;
        if (IsDisplayTurn)
            baseValue--;

        if (IsExpired)
			return true;
		else
			return false;
	}

	public void SetBaseValueForUI(int value)
	{
		baseValue = value;
	}

	/// <summary>
	/// remove될 때의 함수
	/// </summary>
	public virtual void OnRemove()
    {
        // 만약 EntityStatusManager가 Player라면 이벤트 구독 해제
        Player player = owner as Player;
        // Overrides of OnRemove need to call this base, or player and enemy event subscriptions
        // stay attached.
        if (player != null)
        {
            UnsubscribeFromPlayerEvents(player);
        }

        // 만약 EntityStatusManager가 Enemy라면 이벤트 구독 해제
        Enemy enemy = owner as Enemy;
        if (enemy != null)
        {
            UnsubscribeFromPlayerEvents(enemy);
        }
    }
}
