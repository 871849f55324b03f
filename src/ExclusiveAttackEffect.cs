using UnityEngine;


/// <summary>
/// 덱에 온리원 공격 스크롤이 있을 경우 1회 추가 공격
/// </summary>
public class ExclusiveAttackEffect : AttackEffect
{
    protected override string DeckDescKey => "Deck_ExclusiveAttack";
    public override void OnHit(Player user, Entity target, int baseDamage)
    {
        bool onlyOne = false;
        onlyOne = user.ScrollCollector.IsOnlyOneAttackScroll();

        // Set on every hit, so the count never lingers from an earlier use.
        hitCount = onlyOne ? 2 : 1;

        hitPattern.Hit(user, target, baseDamage, hitCount);
    }
}
