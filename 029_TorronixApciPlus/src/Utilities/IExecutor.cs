namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Runs a command; CancelAsync asks the running command to stop.
/// </summary>
public interface IExecutor
{
    void CancelAsync();
}
