using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Abstract interface for returning results of a <see cref="Commands.PrefailedDtcs.ReadPrefailedDtcs"/> request.
/// </summary>
public interface IPrefailedDtcsResults : IResults, IEnumerable, IEnumerable<IPrefailedDtc>
{
    /// <summary>
    /// Zero based access to the prefailed DTCs.
    /// </summary>
    IPrefailedDtc this[int index] { get; }
    void Fill(INode node);
}
