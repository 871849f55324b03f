/*
 * Attack effect that strikes attackCount times per hit; its description shows attackCount beside
 * value.
 */
using I2.Loc;
using UnityEngine;

public class MultiAttackEffect : AttackEffect
{
    [SerializeField]
    private int attackCount;

    protected override string DeckDescKey => "Deck_MultiAttack";

    protected override string description
    {
        get
        {
            var loc = LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            return string.Format(loc, value, attackCount);
        }
    }

    public override void OnHit(Player user, Entity target, int damage)
    {
        // Overwrites hitCount on every hit, so hitPattern.Hit always receives attackCount. The
        // enemy overload does the same and does not apply fold.
        hitCount = attackCount;
        hitPattern.Hit(user, target, damage, hitCount);
    }

    public override void OnHit(Enemy enemy, Entity target, int damage, float flod = 1)
    {
        hitCount = attackCount;
        hitPattern.Hit(enemy, target, damage, hitCount);
    }
}
