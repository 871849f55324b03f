using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;

/// <summary>
/// 디버프를 관리합니다.
/// </summary>
public class EntityDebuffManager : MonoBehaviour
{
    #region Field
    [SerializeField] Transform _DebuffParent;
    BattleSystem _battleSystem;

    // 보유하고 있는 디버프 타입과 수치
    Dictionary<eDebuffType, int> _debuffDic = new Dictionary<eDebuffType, int>();
    Dictionary<eDebuffType, UIEntityBuffItem> _debuffItemDic = new Dictionary<eDebuffType, UIEntityBuffItem>();

    // 해당 턴에 발동한 디버프(턴종료 시 턴감소가 보이지 않게 하는 기능용)
    List<eDebuffType> _startDebuffTurn = new List<eDebuffType>();


    public Dictionary<eDebuffType, int> DebuffDic { get { return _debuffDic; } }

    public Dictionary<eDebuffType, UIEntityBuffItem> DebuffItmeDic { get { return _debuffItemDic; } }

    #endregion Field
    #region Override

    private void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
    }


    private void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    /// <summary>
    /// Every enum value gets an entry of 0 here, so later reads such as
    /// _debuffDic[eDebuffType.Poison] never miss a key. A count of 0 means the debuff is absent.
    /// </summary>
    void Awake()
    {
        foreach (var item in System.Enum.GetValues(typeof(eDebuffType)))
        {
            _debuffDic.Add((eDebuffType)item, 0);
        }
    }

    /// <summary>
    /// 언어 변경 소리 들을 때 아이템 설명 다시 받아오기
    /// </summary>
    private void OnLocalize()
    {
        if (_debuffItemDic == null || _debuffItemDic.Count == 0)
            return;

        foreach (var item in _debuffItemDic)
        {
            eDebuffType type = item.Key;
            UIEntityBuffItem UIitem = item.Value;
            int num = _debuffDic[type];
        }
    }
    #endregion Override

    #region Public Function
    /// <summary>
    /// 해당 타입의 디버프를 가지고 있는 지 확인
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool HasDebuff(eDebuffType type)
    {
        return DebuffDic.ContainsKey(type) && DebuffDic[type] > 0;
    }

    /// <summary>
    /// 디버프 추가
    /// </summary>
    /// <param name="type">적용할 디버프종류</param>
    /// <param name="value">적용할 디버프 수치</param>
    /// <param name="turnDownStartTurn">디버프 턴 감소를 같은 턴에 적용 받을지(true: 적용 받지 않음)</param>
    public void AddDebuff(eDebuffType type, int value, bool turnDownStartTurn = false)
    {
        // 피 못참는 옥토퍼스 : 농약, 출혈
        if (type == eDebuffType.Constraints || type == eDebuffType.Poison
            || type == eDebuffType.Bleeding || type == eDebuffType.Fainting || type == eDebuffType.Disarray)
        {
            // These types always count down on the turn they are applied. That keeps them out of
            // _startDebuffTurn whatever the caller passed.
            turnDownStartTurn = true;
        }

        // 적용할 디버프 수치가 없을 때
        if (!_debuffDic.ContainsKey(type) || _debuffDic[type] == 0)
        {
            // 디버프 아이템 생성
            var item = Singleton<EnemyActionManager>.instance.ShowDeBuffItem(_DebuffParent, value, type);
            // Assigning by indexer is needed because Awake already added the key with 0.
            _debuffDic[type] = value;
            _debuffItemDic[type] = item;

            // 디버프 시전 턴에 턴감소 기능이 필요하지 않으면 리스트에 추가
            if (!turnDownStartTurn)
                _startDebuffTurn.Add(type);
        }
        // 있으면
        else
        {
            // Stacking adds to the current count and reuses the shown item. For example, 2 plus an
            // added 3 shows 5.
            _debuffDic[type] += value;
            _debuffItemDic[type].UseBuffItem(_debuffDic[type]);
        }
        _battleSystem.ComputeEnemyState();
    }

    /// <summary>
    /// 적의 턴이 끝났을 때 ItemDeBuff의 표시된 디버프 수치를 감소
    /// (Enemy.TurnEndStep에 시작돼서 이쪽으로 오는 루트)
    /// </summary>
    public void DebuffTurnDown()
    {
        foreach (var item in System.Enum.GetValues(typeof(eDebuffType)))
        {
            // This method never lowers Suppression or Break.
            if ((eDebuffType)item == eDebuffType.Suppression || (eDebuffType)item == eDebuffType.Break)
                continue;

            // 디버프 수치가 0이 아니고, 시전한 턴에는 턴감소가 필요하지 않을 때
            if (_debuffDic[(eDebuffType)item] != 0 && !_startDebuffTurn.Contains((eDebuffType)item))
            {
                // Types added this turn are skipped once. _startDebuffTurn is then cleared, so
                // they start counting down on the next call.
                _debuffDic[(eDebuffType)item]--;
                // 디버프 수치가 0이면
                if (_debuffDic[(eDebuffType)item] == 0)
                {
                    _debuffItemDic[(eDebuffType)item].HideBuffItem();
                    // The UI entry is dropped at 0, so the next AddDebuff of this type creates a
                    // new item.
                    _debuffItemDic.Remove((eDebuffType)item);
                    
                    _battleSystem.ComputeEnemyState();
                }
                else
                {
                    _debuffItemDic[(eDebuffType)item].UseBuffItem(_debuffDic[(eDebuffType)item]);
                }
            }
        }
        _startDebuffTurn.Clear();
    }

    /// <summary>
    /// 디버프 타입에 따른 추가 실행 함수
    /// </summary>
    public void ExcuteDebuff(Entity target)
    {
        // 농약 관련
        if (_debuffDic[eDebuffType.Poison] != 0)
        {
            target.DebuffTakeDamage(_debuffDic[eDebuffType.Poison]);
        }

        // 출혈 관련
        if (_debuffDic[eDebuffType.Bleeding] != 0)
        {
            // Bleeding always deals a flat 2, whatever its count. Poison deals its current count.
            target.DebuffTakeDamage(2);
        }
    }

    /// <summary>
    /// BattleSystem 주입
    /// </summary>
    public void SetBattleSystem(BattleSystem bs)
    {
        _battleSystem = bs;
    }
    #endregion Public Function
}
