/// <summary>
/// Marker relic effect, BattleOnly scope, carrying no data or handlers.
/// </summary>
public class EnhanceSplitProjectileEffect : BaseRelicEffect
{
    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.BattleOnly;
}
