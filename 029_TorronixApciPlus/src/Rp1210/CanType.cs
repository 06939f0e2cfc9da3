/*
 * Identifier and addressing formats, numbered 0 to 4 in declared order.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum CanType { StandardCan, ExtendedCan, StandardCanIso15765Extended, ExtendedCanIso15765Extended, MixedCanIso15765 }
}
