/*
 * Merges partial node reads into one result: Append folds another result's memory-range results,
 * data-identifier results and errors into this one. The first non-null sub-result seen is adopted
 * by reference, so later appends add entries to that same object. Errors inside each sub-result
 * are deduplicated, while top-level errors are appended as they come.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices.ComTypes;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RoutineControl;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReadNodeDataResult
{
    public void Append(ReadNodeDataResult result)
    {
        if (result.MemoryRangeResult != null)
        {
            AppendMemoryRanges(result.MemoryRangeResult);
        }

        if (result.DataIdentifierResult != null)
        {
            AppendDataIdentifiers(result.DataIdentifierResult);
        }

        // Top-level errors are copied without a duplicate check, unlike the errors held inside
        // each sub-result.
        foreach (var error in result.Errors)
        {
            Errors.Add(error);
        }
    }

    private void AppendDataIdentifiers(ReadDataIdentifiersTaskResult dids)
    {
        if (DataIdentifierResult == null)
        {
            DataIdentifierResult = dids;
            return;
        }

        foreach (var value in dids.Results)
        {
            DataIdentifierResult.Results.Add(value.Key, value.Value);
        }

        foreach (var error in dids.Errors)
        {
            AddIfNotAlreadyThere(error, DataIdentifierResult.Errors);
        }
    }

    private void AppendMemoryRanges(ReadMemoryRangesTaskResult ranges)
    {
        if (MemoryRangeResult == null)
        {
            MemoryRangeResult = ranges;
            return;
        }

        foreach (var value in ranges.Results)
        {
            MemoryRangeResult.Results.Add(value.Key, value.Value);
        }

        foreach (var error in ranges.Errors)
        {
            AddIfNotAlreadyThere(error, MemoryRangeResult.Errors);
        }
    }

    private static void AddIfNotAlreadyThere(Exception error, IList<Exception> errors)
    {
        // Contains compares with Equals, which for exception types that do not override it means
        // the same instance, so two distinct exceptions with equal messages are both kept.
        if (!errors.Contains(error))
        {
            errors.Add(error);
        }
    }

    internal ReadMemoryRangesTaskResult? MemoryRangeResult;
    internal ReadDataIdentifiersTaskResult? DataIdentifierResult;

    public List<Exception> Errors { get; } = new List<Exception>();
}
