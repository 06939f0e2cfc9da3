namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Read only interface for objects exposing a time monitor
/// </summary>
public interface IMonitorable
{
    /// <summary>
    /// Time monitor tracking the object's work.
    /// </summary>
    TimeMonitor Monitor { get; }
}
