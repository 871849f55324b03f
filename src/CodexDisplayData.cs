/// <summary>
/// Pairs an item's data with its unlocked flag; the constructor is the only place either is
/// assigned.
/// </summary>
public class CodexDisplayData
{
    public IItemData ItemInfo { get; private set; }
    public bool IsUnlocked { get; private set; }

    public CodexDisplayData(IItemData itemInfo, bool isUnlocked)
    {
        ItemInfo = itemInfo;
        IsUnlocked = isUnlocked;
    }
}
