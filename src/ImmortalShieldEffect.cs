/*
 * Shield effect whose amount grows with each use. It grants value plus a stack kept in _GDM under
 * the deck entry's InstanceId, then adds addShieldValue to that stack for the next use.
 * GetShieldAmount does both steps and records the entry, and the description then shows the next
 * amount. SetDeckData binds an entry before any use.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;

public class ImmortalShieldEffect : ShieldEffect, IDynamicDescription, IPermanentDataEffect
{
    [SerializeField]
    private int addShieldValue;

    // 인스턴스별 보호막 스택 관리를 위해 DeckData를 기억하여 스택 정보에 접근
    private DeckData deckData;

    protected override string DeckDescKey => "Deck_ImmortalShield";

    protected override string description
    {
        get
        {
            string desc;
            var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            // DeckData가 없으면 기본값 표시 (초기 상태)
            if (deckData == null)
            {
                desc = string.Format(loc, value, addShieldValue);
            }
            else
            {
                // 저장된 스택 값 가져오기
                var stack = _GDM.GetImmortalShieldStack(deckData.InstanceId);
                var shieldValue = value + stack;
                desc = string.Format(loc, shieldValue, addShieldValue);
            }

            return desc;
        }
    }

    public string GetStaticDescription()
    {
        var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
        return string.Format(loc, value, addShieldValue);
    }

    /// <summary>
    /// Both Execute overloads only run the ShieldEffect behavior.
    /// </summary>
    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        yield return base.Execute(user, scrollSO);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        yield return base.Execute(enemy, scrollSO, fold);
    }

    // 실제 보호막 계산 로직(GetShieldAmount)에서 스택 저장을 처리
    public override int GetShieldAmount(Player user, ScrollSO scrollSO)
    {

        var deckData = _GDM.CurrentlyExecutingDeck;
        // Without a current deck entry, logs an error and returns the plain value without touching
        // any stack.
        if (deckData == null)
        {
            Debug.LogError("CurrentlyExecutingDeck이 null입니다!");
            return value;
        }

        var immortalStack = _GDM.GetImmortalShieldStack(deckData.InstanceId);
        var resShieldValue = value + immortalStack;

        // The stack is read before it grows. With value 5 and addShieldValue 3, uses grant 5, 8
        // and 11 while the stack goes 3, 6, 9.
        _GDM.AddImmortalShield(deckData.InstanceId, addShieldValue);

        this.deckData = deckData;

        return resShieldValue;
    }

    public string GetUpdatedDescription(DeckData deckData)
    {
        var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
        // Reads the stack for the given entry without storing it, so any copy of the scroll can be
        // described.
        var immortalStack = _GDM.GetImmortalShieldStack(deckData.InstanceId);
        var shieldValue = value + immortalStack;

        return string.Format(loc, shieldValue, addShieldValue);
    }

    public void SetDeckData(DeckData deckData)
    {
        this.deckData = deckData;
    }
}
