using DG.Tweening;
using I2.Loc;
using Lean.Pool;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// 소환수 엔티티 베이스 클래스
/// 공통 기능을 제공하고 각 소환수 명령에서 이를 상속받아 구현합니다.
/// </summary>
public class SummonedEntity : MonoBehaviour
{
    [SerializeField] protected Animator animator;
    [SerializeField] protected TextMeshProUGUI damage_Txt;
    [SerializeField] protected DescriptionHandler descHandler;

    /// <summary>
    /// Turn-limited summon base. SummonTurn counts down and acts, and CheckRemainTurn removes the
    /// summon once turns run out.
    /// </summary>
    protected int addTurn = 1;      //증가효과 (감소 카운트로 종료됌), 추가조건

    protected int remainingTurns;
    protected int damage;

    protected Player ownerPlayer;
    protected Enemy ownerEnemy;
    protected bool isOwnerPlayer;

    protected List<Description> descList = new List<Description>();

    public int RemainingTurns => remainingTurns;
    public bool IsOwnerPlayer => isOwnerPlayer;

    /// <summary>
    /// 소환수 생성시 초기설정
    /// </summary>
    /// <param name="_owner"></param>
    /// <param name="duration">소환수 지속시간 (턴)</param>
    /// <param name="damage">소환수 기본공격력</param>
    public virtual void Setup(Player _owner, int duration, int damage)
    {
        this.ownerPlayer = _owner;
        this.isOwnerPlayer = true;
        this.remainingTurns = duration;
        this.damage = damage;

        this.damage_Txt.text = this.damage.ToString();

        //설명 핸들러 셋업
        descHandler.SetDescAction(SetDescItemList);
    }

    /// <summary>
    /// 소환수 생성시 초기설정
    /// </summary>
    /// <param name="_owner"></param>
    /// <param name="duration">소환수 지속시간 (턴)</param>
    /// <param name="damage">소환수 기본공격력</param>
    public virtual void Setup(Enemy _owner, int duration, int damage)
    {
        this.ownerEnemy = _owner;
        // Enemy-owned summons still keep the player: Cleanup unregisters from the player's
        // DeckEffectManager, and enemy wisps attack the player.
        this.ownerPlayer = ownerEnemy.BattleSystem.Player;
        this.isOwnerPlayer = false;
        this.remainingTurns = duration;
        this.damage = damage;

        this.damage_Txt.text = this.damage.ToString();

        //설명 핸들러 셋업
        descHandler.SetDescAction(SetDescItemList);
    }

    public virtual void CheckRemainTurn()
    {
        // Removal is kept apart from SummonTurn so the last action happens before the summon
        // disappears.
        if (remainingTurns <= 0)     //체크전 턴 안끝남
        {
            Cleanup();
        }
    }

    public virtual void SummonTurn()
    {
        // The count drops before acting. With duration 2 the summon acts at 1 and at 0, and a
        // following check removes it, so it acts twice.
        remainingTurns--;
        if (remainingTurns >= 0)     //체크전이라 0이되면 턴 끝난 상태라 공격x
        {
            SummonAction();
        }
    }

    /// <summary>
    /// 소환수 액션 (자식에서 구현)
    /// </summary>
    protected virtual void SummonAction()
    {

    }
    
    /// <summary>
    /// 소환수 정리
    /// </summary>
    protected void Cleanup()
    {
        // The description popup is detached before the object is destroyed.
        GameDataManager.instance.DescManager.DestroyCheck(descHandler);
        descHandler.gameObject.SetActive(false);
        ownerPlayer.DeckEffectManager.UnregisterSummon(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// 소환수 지속시간 연장
    /// </summary>
    public void ExtendDuration(int turn)
    {
        // A negative value shortens the remaining time.
        remainingTurns += turn;
    }

    /// <summary>
    /// 설명 키워드 리스트 업데이트
    /// </summary>
    protected virtual void SetDescItemList()
    {
        GameDataManager.instance.DescManager.gameObject.SetActive(true);
        GameDataManager.instance.DescManager.OpenDescriptionPopup(descHandler, transform, descList);
    }
}
