/*
 * Fault count results are filled from a node through Fill, then read by position or node id, with
 * Contains checking a node id first.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IFaultCountResults : IResults, IEnumerable, IEnumerable<IFaultCount>
{
    void Fill(INode node);

    IFaultCount this[INodeId nodeId] { get; }

    IFaultCount this[int index] { get; }

    bool Contains(INodeId nodeId);
}
