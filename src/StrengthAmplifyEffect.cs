using System.Collections;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Adds or refreshes the StrengthAmplify buff, passing value and a serialized multiplier to
/// AddBuff. The localized description shows the multiplier. The player path also plays a positive
/// animation with this effect as its argument. Both paths wait delay seconds.
/// </summary>
public class StrengthAmplifyEffect : BuffEffect
{
    [SerializeField] private float multiplier;

    protected override string DeckDescKey => "Deck_StrengthAmplify";
    /// <summary>
    /// Uses the DeckDesc entry for DeckDescKey with multiplier as its only format argument.
    /// </summary>
    protected override string description => string.Format(LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), multiplier);

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.StrengthAmplify);

        // 새로운 Buff라면 추가, 기존 Buff라면 갱신.
        user.StatusMgr.AddBuff(buffBase, value, multiplier);

        user.PlayPositiveAnim(this);

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
        var finalValue = Mathf.RoundToInt(value * fold);
        var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.StrengthAmplify);

        // 새로운 Buff라면 추가, 기존 Buff라면 갱신.
        enemy.StatusMgr.AddBuff(buffBase, value, multiplier);

        yield return new WaitForSeconds(delay);
    }
}
