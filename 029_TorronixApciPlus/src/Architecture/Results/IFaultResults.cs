/*
 * Read Faults results are filled from a node and exposed as faults together with the fault errors
 * collected on the way.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Results of Read Faults requests
/// </summary>
public interface IFaultResults : IResults, IEnumerable, ICanHaveErrors, IEnumerable<IFault>
{
    void Fill(INode node);

    /// <summary>
    /// Looked up by the string doid, while Contains takes a node id instead.
    /// </summary>
    IFault this[string doid] { get; }

    IFault this[int index] { get; }

    bool Contains(INodeId nodeId);

    ReadOnlyCollection<FaultException> Errors { get; }
}
