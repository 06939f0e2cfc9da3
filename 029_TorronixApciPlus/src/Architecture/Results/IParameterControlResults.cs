/*
 * Collects input/output control results, each carrying its input/output parameter id, filled from
 * a node and read back by position or by that id.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Results of a InputOutputControl Set parameter request
/// </summary>
public interface IParameterControlResults : IResults, IEnumerable, IEnumerable<IParameterControlResult>
{
    void Fill(INode node);

    IParameterControlResult this[int index] { get; }

    IParameterControlResult this[IParameterId inputOutputId] { get; }

    bool Contains(IParameterId inputOutputId);
}
