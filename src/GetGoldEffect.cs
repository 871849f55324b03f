/*
 * Gives the player a random amount of gold between value and maxValue inclusive, with a positive
 * animation. The description shows both bounds.
 */
using System.Collections;
using UnityEngine;

public class GetGoldEffect : BaseDeckEffect
{
    [Header("최대 골드 획득량")]
    [SerializeField]
    private int maxValue;
    protected override string DeckDescKey => "Deck_Get_Gold";

    protected override string description
    {
        get
        {
            var loc = I2.Loc.LocalizationManager.GetTranslation($"DeckDesc/{DeckDescKey}");
            return string.Format(loc, value, maxValue);
        }
    }

    public override IEnumerator Execute(Player user, ScrollSO scrollSO)
    {
        // Random.Range with ints excludes its upper bound, hence the +1. So value 5 and maxValue
        // 10 give 5 to 10.
        var gold = Random.Range((int)value, maxValue + 1);
        user.PlayPositiveAnim(this);
        _GDM.AddGold(gold);

        yield return new WaitForSeconds(delay);
    }
}
