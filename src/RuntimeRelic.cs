/// <summary>
/// Pairs one relic asset with its own effect instance, plus a get-only flag marking temporary
/// relics.
/// </summary>
public class RuntimeRelic
{
    public RelicSO RelicSO { get; }
    public BaseRelicEffect Effect { get; }
    public bool IsTemporary { get; }
    public RuntimeRelic(RelicSO so, BaseRelicEffect effect, bool isTemporary = false)
    {
        RelicSO = so;
        Effect = effect;
        IsTemporary = isTemporary;
    }
}
