/*
 * Session target that addresses every node on a connection at once, as a functional target sent to
 * the connection's broadcast address.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Utilities;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Sessions;

internal class FunctionalSessionTarget : SessionTarget
{
    public FunctionalSessionTarget(IConnection connection)
        : base(connection, TAType.Functional, ConnectionToAddress<BroadcastAddress>.Instance.Get(connection))
    {
    }
}
