using UnityEngine;

/// <summary>
/// Grants baseValue shield each time StatusEffect runs.
/// </summary>
public class BuffNextTurnShield : StatusBase
{
    //턴 종료 이벤트에 연결된 함수

    //방어도 획득
    public override void StatusEffect()
    {
        owner.AddShield(baseValue);
        PlayEffect();
    }
}
