/*
 * Collects fault clearing results that can be looked up by position or by node id, with Contains
 * checking a node id first.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IFaultClearingResults : IResults, IEnumerable, IEnumerable<IFaultClearingResult>
{
    IFaultClearingResult this[int index] { get; }
    IFaultClearingResult this[INodeId nodeId] { get; }
    bool Contains(INodeId nodeId);
}
