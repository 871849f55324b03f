/// <summary>
/// What a RelicSO holds by reference: the shared asset copy of a relic's effect.
/// </summary>
[System.Serializable]
public abstract class RelicEffect
{
    /// <summary>
    /// A fresh runtime copy, so state kept while the relic is owned never touches the asset.
    /// </summary>
    public abstract BaseRelicEffect Clone();
}
