using UnityEngine;

public class DebuffStrengthDown : StatusBase
{
    //턴 종료 시 공격력 감소 후 효과 삭제
    public override bool TurnDown()
    {
        // Always removed after one turn-end, whatever count the base leaves, and the owner's power
        // goes down by baseValue.
        base.TurnDown();
        owner.AddPower(-baseValue);
        return true;
    }
}
