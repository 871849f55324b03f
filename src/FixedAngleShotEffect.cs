/// <summary>
/// Marker relic effect whose only member sets BattleOnly usage scope.
/// </summary>
public class FixedAngleShotEffect : BaseRelicEffect
{
    public override RelicEffectUsageScope UsageScope => RelicEffectUsageScope.BattleOnly;
}
