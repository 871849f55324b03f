/*
 * For Attack or AttackDefense scrolls, gives the attack a fixed one-count pass-through strategy
 * and reports activation to StatusMgr. Nothing happens if the effect disallows the buff or the
 * buff has expired.
 */
using UnityEngine;

public class BuffPierce : StatusBase, IPreAttackModifier
{
    public void ModifyAttack(AttackEffect attackEffect, ScrollSO scrollSO)
    {
        if (!attackEffect.AllowPierceBuff || IsExpired) return;
        
        // 타입 체크
        if ((int)scrollSO.DeckType != (int)eDeckType.Attack && scrollSO.DeckType != eDeckType.AttackDefense)
            return;
        
        FixedCountPassThrough passThrough = new FixedCountPassThrough(owner, 1);
        attackEffect.SetPassThroughStrategy(passThrough);
        // 버프 발동 효과, 버프 삭제 
        owner.StatusMgr.OnEffectActive(eStatusType.Buff, (int)eBuffType.Pierce);
    }
}
