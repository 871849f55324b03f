/// <summary>
/// A buff that only carries a relic's buff type and number to the buff icons; it never acts and is
/// never added to an entity's buffs.
/// </summary>
public class ReusableRelicBuff : IBuff
{
    public eBuffType buffType { get; }
    public int DisplayValue { get; }
    public bool IsExpired => false;
    public int MaxStacks => 1;

    public ReusableRelicBuff(eBuffType buffType, int displayValue)
    {
        this.buffType = buffType;
        DisplayValue = displayValue;
    }

    public void Reset() { }

    public void OnTurnStart() { }

    public int ModifyDamage(int incomingDamage) => incomingDamage;

    public int ModifyTakeDamage(int damage) => damage;

    public void OnApply(int baseValue, Entity owner) { }
}
