using System.Collections;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Adds or refreshes the ShieldAmplify buff, passing value and a serialized multiplier. The
/// description is formatted with the multiplier, not value. The player and enemy paths pass the
/// same arguments and both wait delay seconds.
/// </summary>
public class ShieldAmplifyEffect : BuffEffect
{
    [SerializeField] private float multiplier;

    protected override string DeckDescKey => "Deck_ShieldAmplify";

    /// <summary>
    /// Formats the DeckDesc entry with multiplier as its only argument, so a multiplier of 1.5
    /// shows 1.5.
    /// </summary>
    protected override string description => string.Format(LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}"), multiplier);

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        var buffBase = user.StatusMgr.GetBuffBaseForType(eBuffType.ShieldAmplify);

        // 새로운 Buff라면 추가, 기존 Buff라면 갱신.
        user.StatusMgr.AddBuff(buffBase, value, multiplier);

        // Only the player side plays the positive animation.
        user.PlayPositiveAnim();

        yield return new WaitForSeconds(delay);
    }

    public override IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1.0f)
    {
        var finalValue = Mathf.RoundToInt(1f * fold);
        var buffBase = enemy.StatusMgr.GetBuffBaseForType(eBuffType.ShieldAmplify);

        // 새로운 Buff라면 추가, 기존 Buff라면 갱신.
        enemy.StatusMgr.AddBuff(buffBase, value, multiplier);

        yield return new WaitForSeconds(delay);
    }
}
