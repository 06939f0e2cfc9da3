using System.Collections;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Interface for results of Write Fingerprint and Read Fingerprint requests
/// </summary>
public interface IFingerprintResults : IResults, IEnumerable
{
    /// <summary>
    /// Copies the fingerprint data into the given node.
    /// </summary>
    void Fill(INode node);
}
