/*
 * Pairs one DTC's status byte with its raw extended data bytes.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ExtendedDataResult
{
    public DtcStatusByte DtcStatus;
    public byte[] ExtendedData = null!;
}
