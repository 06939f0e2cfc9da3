/*
 * Names two network-layer primitive kinds; zero has no member, so a default value is unnamed.
 */
namespace Torronix.ApciPlus.Error
{
    public enum Iso15765NetworkLayerPrimitive
    {
        Confirm = 1,
        Indication = 2
    }
}
