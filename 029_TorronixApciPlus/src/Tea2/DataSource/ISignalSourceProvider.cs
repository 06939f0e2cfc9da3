/*
 * Gives access to a signal source for PID and PPID details.
 */
namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface ISignalSourceProvider
    {
        ISignalSource SignalSource { get; }
    }
}
