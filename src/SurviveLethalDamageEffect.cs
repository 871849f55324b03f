/// <summary>
/// Entity cancels a hit that would kill the player while this relic is available; the relic is then
/// used up.
/// </summary>
public class SurviveLethalDamageEffect : BaseRelicEffect
{
    public void TriggerEffect()
    {
        PlayRelicIconEffect();
        SetAvailable(false);
    }
}
