using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

/// <summary>
/// Represents a node of a parameter update results
/// </summary>
public interface IUpdateNode : INodable
{
    /// <summary>
    /// Gets a copy of all the parameters of this update node
    /// </summary>
    ReadOnlyCollection<IParameter> Parameters { get; }

    /// <summary>
    /// Gets the number of times the update node caused an ECU reset
    /// </summary>
    int EcuResets { get; }
}
