/*
 * Pairs one DTC's status byte with its raw snapshot data bytes.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class SnapshotResult
{
    public DtcStatusByte DtcStatus;
    public byte[] SnapshotData = default!;
}
