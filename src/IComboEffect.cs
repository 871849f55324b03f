/*
 * Contract for combo effects. Init binds an owner, scroll and combo count, ComputeValue refreshes
 * DisplayValue and raises OnChangedDisplayValue, and Execute applies the effect.
 */
using System.Collections;

public interface IComboEffect
{
    public IEnumerator Execute(Enemy enemy, ScrollSO scrollSO, float fold = 1);
    public IEnumerator Execute(Player player, ScrollSO scrollSO);
    public int DisplayValue { get; set; }
    public event System.Action<int> OnChangedDisplayValue;

    public int MinComboCount {  get; }

    public void Init(Entity entity, ScrollSO scrollSO, int comboCount);
    public void ComputeValue();
}
