/*
 * Sword slash whose size and lifetime scale with drag power; over its lifetime it flattens and
 * widens, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class SwordAuraProjectile : DragProjectile
{
    private Sequence scaleSequence;

    public override void Initialise(Entity owner, int damage, float dragPower, BaseWeaponData weaponData)
    {
        // The base runs first because it resets scale to one, which would undo the size set below.
        base.Initialise(owner, damage, dragPower, weaponData);
        SwordWeaponData swordWeaponData = weaponData as SwordWeaponData;

        // Lerp by power, e.g. min 1, max 2 and power 0.5 give 1.5.
        float size = swordWeaponData.GetSize(dragPower);
        transform.localScale = Vector3.one * size;  //반사 가능 횟수만큼 반사할 수 있도록 강도에 따른 크기 조절

        float lifeTime = swordWeaponData.GetLifeTime(dragPower);
        // Over lifeTime, Y shrinks linearly to 10% of size while X grows to 130% with an easing
        // that starts slow.
        scaleSequence = DOTween.Sequence()
            .Append(transform.DOScaleY(0.1f * size, lifeTime).SetEase(Ease.Linear))
            .Join(transform.DOScaleX(1.3f * size, lifeTime).SetEase(Ease.InCirc))
            .OnComplete(() => OnShouldDestroy());
    }

    public override void OnShouldDestroy()
    {
        // Stops the tween so it does not keep scaling after destruction.
        scaleSequence.Kill();
        base.OnShouldDestroy();
    }
}
