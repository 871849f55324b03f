/// <summary>
/// Holds one shop entry with its kind, item and price; the constructor stores the price as both the
/// editable current price and the fixed original price, and starts the entry neither discounted nor
/// sold out.
/// </summary>
public class ShopItemSlot
{
    public enum SlotKind { Scroll, Relic, Remove }
    public SlotKind Kind;
    public IItemData Item;
    public int Price;
    public int OriginalPrice { get; private set; }
    public bool IsDiscounted;
    public bool IsSoldOut;
    public bool IsRareGuarantee;

    public ShopItemSlot(SlotKind kind, IItemData item, int price, bool isRare = false)
    {
        Kind = kind;
        Item = item;
        OriginalPrice = price;
        Price = price;
        IsRareGuarantee = isRare;
        IsDiscounted = false;
        IsSoldOut = false;
    }
}
