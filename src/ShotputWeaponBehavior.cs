using UnityEngine;

/// <summary>
/// 투포환을 클릭했을 때, 두 투사체가 분리되는 기능을 가집니다.
/// </summary>
public class ShotputWeaponBehavior : BaseWeaponBehavior
{
    public override void ResetWeapon() {}
}
