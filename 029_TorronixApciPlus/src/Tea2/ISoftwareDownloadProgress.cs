/*
 * Snapshot of download progress: the overall percentage, a finer parts-per-ten-thousand figure
 * (2500 is a quarter), step counters, step type, retry count and baud rate.
 */
using System;

namespace Torronix.ApciPlus.Tea2
{
    public interface ISoftwareDownloadProgress
    {
        int ProgressPercentage { get; }

        int ProgressPartsPerTenThousand { get; }
        
        UInt32 StepCount { get; }

        UInt32 NoOfSteps { get; }

        StepType StepType { get; }

        byte StepTypeCount { get; }

        byte NoOfStepType { get; }

        byte StepTypeId { get; }

        byte Retry { get; }

        UInt32 Baudrate { get; }
    }
}
