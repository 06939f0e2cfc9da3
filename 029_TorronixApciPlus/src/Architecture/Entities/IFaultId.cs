namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Identifies a fault; each architecture has its own value type for it.
/// </summary>
public interface IFaultId
{
}
