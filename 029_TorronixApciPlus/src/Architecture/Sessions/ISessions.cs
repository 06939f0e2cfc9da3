using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Sessions;

/// <summary>
/// Maintains sessions keyed by node
/// </summary>
public interface ISessions : IEnumerable<ISession>
{
    /// <summary>
    /// Returns the session for the given node.
    /// </summary>
    ISession this[INodeId key]
    {
        get;
    }
}
