/*
 * Helper types for memory writes: DataRecords maps each memory range to its data bytes, and
 * ResultWriteMemoryRangesResult pairs the per-range write results with the number of ECU resets
 * that occurred.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities.Memory;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class DataRecords
{
    internal IDictionary<Tea2PlusMemoryRange, Byte[]> Records { get; }= new Dictionary<Tea2PlusMemoryRange, Byte[]>();
    /// <summary>
    /// Uses the indexer, so adding a range that is already present replaces its bytes instead of
    /// throwing.
    /// </summary>
    internal void Add(Tea2PlusMemoryRange range, Byte[] dataRecord)
    {
        Records[range] = dataRecord;
    }
}

internal class ResultWriteMemoryRangesResult
{
    internal IList<WriteMemoryRangesTask.WriteMemoryRangesResult> Results { get; private set; }
    internal int NumberOfEcuResetsCount { get; private set; }

    internal ResultWriteMemoryRangesResult(IList<WriteMemoryRangesTask.WriteMemoryRangesResult> results, int numberOfEcuResetsCount)
    {
        Results = results;
        NumberOfEcuResetsCount = numberOfEcuResetsCount;
    }
}
