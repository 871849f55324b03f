/// <summary>
/// What a RelicSO holds by reference: the shared asset copy of a relic's effect.
/// </summary>
[System.Serializable]
public abstract class RelicEffect
{
    /// <summary>
    /// A runtime copy of the effect's fields, so values set while the relic is owned stay off the
    /// asset (a list field is the one exception: the copy shares it).
    /// </summary>
    public abstract BaseRelicEffect Clone();
}
