namespace CMS.Shop
{
    /// <summary>
    /// How much a star map shop takes off its prices. Converted by name to and from the server's
    /// ShopNodeDiscount, so the names match it.
    /// </summary>
    public enum ShopDiscount
    {
        EyeWatering,
        Expensive,
        High,
        Medium,
        Low,
        None
    }
}
