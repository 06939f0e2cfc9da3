/*
 * A counted, enumerable collection of nodes that can also be indexed by position.
 */
using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;


namespace Torronix.ApciPlus.Architecture.Results;

public interface INodeResults : IResults, IEnumerable, IEnumerable<INode>
{
    INode this[int index] { get; }
}
