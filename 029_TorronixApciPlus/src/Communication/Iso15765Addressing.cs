/*
 * ISO 15765 addressing modes, each combining part 2 or 3, an addressing scheme, and 11-bit or
 * 29-bit CAN identifiers.
 */
namespace Torronix.ApciPlus.Communication
{
    public enum Iso15765Addressing
    {
        Iso15765_2_NormalFixedAddressing_29bits,
        Iso15765_2_NormalAddressing_29bits,
        Iso15765_2_NormalAddressing_11bits,
        Iso15765_2_ExtendedAddressing_29bits,
        Iso15765_2_ExtendedAddressing_11bits,
        Iso15765_2_MixedAddressing_29bits,
        Iso15765_2_MixedAddressing_11bits,
        Iso15765_3_NormalAddressing_29bits
    }
}
