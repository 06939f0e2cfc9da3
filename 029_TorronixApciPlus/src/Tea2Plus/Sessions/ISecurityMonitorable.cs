/*
 * Exposes a time monitor used for security handling.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Sessions;

public interface ISecurityMonitorable
{
    TimeMonitor SecurityTimeMonitor { get; }
}
