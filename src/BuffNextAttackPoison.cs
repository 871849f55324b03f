/*
 * Holds a public poisonValue. Each TurnDown decrements remainingTurns and returns true, which
 * requests removal, once the count reaches zero or less.
 */
using UnityEngine;

public class BuffNextAttackPoison : StatusBase
{
    public int poisonValue;

    public override void OnInitApply(int baseValue, Entity owner, object extraData = null)
    {
        base.OnInitApply(baseValue, owner);
    }
    
    public override bool TurnDown()
    {
        remainingTurns--;

        //지속 시간이 0이하라면 
        if(remainingTurns <= 0)
        {
            //효과 삭제
            return true;
        }
        //지속시간이 남았으면
        else
        {
            //효과 유지
            return false;
        }
    }
}
