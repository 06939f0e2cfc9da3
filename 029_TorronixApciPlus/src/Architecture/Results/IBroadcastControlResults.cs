/*
 * Broadcast control results hold nodes indexable by position, plus the broadcast state and any
 * errors.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IBroadcastControlResults : IResults, IEnumerable, IEnumerable<INode>, ICanHaveErrors
{
    bool EnableBroadcast { get; }

    INode this[int index] { get; }
}
