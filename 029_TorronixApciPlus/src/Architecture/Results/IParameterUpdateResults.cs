/*
 * Gathers update nodes, each listing its parameters and ECU reset count, indexable by position or
 * node id, alongside errors of type ParameterNodeException.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Contains all nodes holding an update result
/// </summary>
public interface IParameterUpdateResults : IResults, IEnumerable, IEnumerable<IUpdateNode>, ICanHaveErrors
{
    IUpdateNode this[int index] { get; }

    IUpdateNode this[INodeId nodeId] { get; }

    bool Contains(INodeId nodeId);

    ReadOnlyCollection<ParameterNodeException> Errors { get; }
}
