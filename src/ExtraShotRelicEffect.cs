/// <summary>
/// BattleOnly relic effect exposing a fixed ExtraShotAmount of one for readers.
/// </summary>
public class ExtraShotRelicEffect : BaseRelicEffect
{
    private int extraShotAmount = 1;
    public int ExtraShotAmount => extraShotAmount;

    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.BattleOnly;
}
