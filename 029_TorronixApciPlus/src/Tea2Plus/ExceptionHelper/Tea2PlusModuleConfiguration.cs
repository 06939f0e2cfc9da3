/*
 * Two static helpers attach a collection of diagnostic identifiers (DIDs) or memory ranges to an
 * exception's Data dictionary, and later pick out the exception that matches a given identifier or
 * range. Each helper stores its data under its own Type as the key. AddContextData merges new
 * values into any collection already stored there. FindException returns the first exception in a
 * list whose stored collection matches, so the data must be attached before the lookup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using static Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.VehicleAndEcuIdentification;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.ExceptionHelper;

internal static class DidExceptionHelper
{
    internal static void AddContextData(Exception exception, IEnumerable<ushort> dids)
    {
        // If the key already exists, a null entry is replaced by dids and an existing collection
        // becomes a union list, e.g. {1, 2} with {2, 3} gives {1, 2, 3}; a null dids, or a stored
        // value of another type, leaves the entry unchanged.
        if (exception.Data.Contains(Key))
        {
            object value = exception.Data[Key];
            if (value == null && dids != null)
            {
                exception.Data[Key] = dids;
            }
            else if (value is IEnumerable<ushort> container && dids != null)
            {
                exception.Data[Key] = container.Union(dids).ToList();
            }
        }
        else
        {
            exception.Data.Add(Key, dids);
        }
    }

    /// <summary>
    /// Using the helper's own Type as the Data key keeps DID entries apart from memory-range
    /// entries and from other string keys.
    /// </summary>
    private static Type Key => typeof(DidExceptionHelper);

    internal static Exception FindException(IList<Exception> exceptions, ushort did)
    {
        return exceptions.FirstOrDefault(x => x.Data.Contains(Key) && (x.Data[Key] as IEnumerable<ushort>).Contains(did));
    }
}

internal static class MemoryRangeExceptionHelper
{
    internal static void AddContextData(Exception exception, IEnumerable<Tea2PlusMemoryRange> memoryRanges)
    {
        if (exception.Data.Contains(Key))
        {
            object value = exception.Data[Key];
            if (value == null && memoryRanges != null)
            {
                exception.Data[Key] = memoryRanges;
            }
            else if (value is IEnumerable<Tea2PlusMemoryRange> container && memoryRanges != null)
            {
                exception.Data[Key] = container.Union(memoryRanges).ToList();
            }
        }
        else
        {
            exception.Data.Add(Key, memoryRanges);
        }
    }

    private static Type Key => typeof(MemoryRangeExceptionHelper);

    internal static Exception FindException(IList<Exception> exceptions, Tea2PlusMemoryRange memoryRange)
    {
        // Unlike the DID lookup, this matches on overlap: an exception qualifies when any stored
        // range has a non-null Intersection with the given range.
        return exceptions.FirstOrDefault(x => x.Data.Contains(typeof(MemoryRangeExceptionHelper)) && (x.Data[typeof(MemoryRangeExceptionHelper)] as IEnumerable<Tea2PlusMemoryRange>).Any(z => z.Intersection(memoryRange) != null));
    }
}
