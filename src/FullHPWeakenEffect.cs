/*
 * When the player attacks an enemy at full health, applies _number stacks of Vulnerable to it.
 */
using UnityEngine;

public class FullHPWeakenEffect : BaseRelicEffect
{
    [SerializeField] private int _number;
    public override RelicEffectTrigger TriggerType => RelicEffectTrigger.OnAttack;
    public override void Trigger(RelicEffectTrigger trigger, Entity target)
    {
        // Other trigger types are ignored.
        if (trigger != RelicEffectTrigger.OnAttack)
            return;


        // Targets that are not enemies, and enemies that have lost HP, get nothing.
        if (target is Enemy e && target.IsFullHealth())
        {
            PlayRelicIconEffect();
            e.StatusMgr.AddBuff(e.StatusMgr.GetDebuffBaseForType(eDebuffType.Vulnerable), _number, null);
        }
    }
}
