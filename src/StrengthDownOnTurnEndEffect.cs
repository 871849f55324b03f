/*
 * Grants value power at once and adds a StrengthDown debuff of the same size, on both sides. Only
 * the player side plays the animation. The enemy side scales by fold with Convert.ToInt32, which
 * rounds half to even.
 */
using System.Collections;

public class StrengthDownOnTurnEndEffect : BaseDeckEffect
{
    protected override string DeckDescKey => "Deck_StrengthUpThisTurn";

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        user.AddPower(value);
        StatusBase status = user.StatusMgr.GetDebuffBaseForType(eDebuffType.StrengthDown);
        user.StatusMgr.AddBuff(status, value);

        user.PlayPositiveAnim(this);

        yield return null;
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1)
    {
        // value 3 with fold 1.5 gives 4.5, which converts to 4.
        int force = System.Convert.ToInt32(value * fold);

        enemy.AddPower(force);
        StatusBase status = enemy.StatusMgr.GetDebuffBaseForType(eDebuffType.StrengthDown);
        enemy.StatusMgr.AddBuff(status, force);

        yield return null;

    }
}
