/*
 * Fields of a DTC count reply: availability mask, format identifier and a 16-bit count.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal struct NumberOfDtcResult
{
    public byte DtcStatusAvailabilityMask;
    public byte DtcFormatIdentifier;
    public ushort DtcCount;
}
