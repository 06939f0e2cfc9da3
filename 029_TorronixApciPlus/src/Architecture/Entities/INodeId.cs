namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Identifies a node; each architecture has its own value type for it.
/// </summary>
public interface INodeId
{
}
