/*
 * Selects grouping by group or by product id; Group is zero.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum GroupOrProductId
    {
        Group,
        ProductId
    }
}
