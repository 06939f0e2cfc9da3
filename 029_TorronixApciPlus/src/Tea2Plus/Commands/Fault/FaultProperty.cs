using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

/// <summary>
/// Bitwise flags denoting which information shall be included in <see cref="ISequenceRequest.Fault(FaultProperty)"/>.
/// </summary>
[Flags]
public enum FaultProperty
{
    /// <summary>
    /// Conforms to Doid in SOVD 7.x
    /// </summary>
    Doid = 1,
    /// <summary>
    /// Conforms to Doid in SOVD 7.x
    /// </summary>
    DoidTranslatedTexts = 2,
    /// <summary>
    /// Read DTC by status mask. Conforms to SOVD 7.x
    /// </summary>
    Status = 4,
    /// <summary>
    /// Read DTC by status mask. Conforms to SOVD 7.x
    /// </summary>
    StatusByteTranslatedTexts = 8,
    /// <summary>
    /// Each value is a single bit, so the values can be ORed into one request.
    /// </summary>
    SnapshotData = 16,
    SnapshotDataTranslatedTexts = 32,
    ExtendedData = 64,
    SnapshotIdentification = 128,
    /// <summary>
    /// The values continue doubling, giving 256 as the ninth bit.
    /// </summary>
    FailureTypeByteTranslatedTexts = 256,
}
