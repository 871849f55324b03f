/*
 * Adds bonusDamage to the first attack passed through ModifyAttack after Setup, then marks itself
 * unavailable and passes later damage through unchanged.
 */
using UnityEngine;

public class FirstAttackBonusEffect : BaseRelicEffect, IAttackModifier
{
    [SerializeField] private int bonusDamage;
    private bool isUsed = false;

    public override void Setup(Player player, Sprite sprite, UIRelicEffectVisualUtil visualUtil)
    {
        base.Setup(player, sprite, visualUtil);
        // Re-armed on each Setup.
        isUsed = false;
    }

    public int ModifyAttack(int damage)
    {
        if (!isUsed)
        {
            PlayRelicIconEffect();
            SetAvailable(false);
            isUsed = true;
            Debug.Log($"[파괴의 인장] 첫 공격 피해 +{bonusDamage} 적용됨");
            // With bonusDamage 5, a first attack of 10 becomes 15.
            return damage + bonusDamage;
        }
        return damage;
    }

    public override void Cleanup()
    {
        // Cleanup also clears the flag.
        isUsed = false;
    }
}
