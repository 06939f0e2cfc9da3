using System.Collections.Concurrent;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Handlers.Common.RP1210
{
    /// <summary>
    /// Keeps track of the RP1210 handlers that read from each client connection: a handler is
    /// registered before its receive thread starts and unregistered when that thread ends or the
    /// handler is disposed.
    /// </summary>
    internal static class Rp1210Manager
    {
        private static readonly ConcurrentDictionary<Rp1210Handler, (IRp1210Connection Connection, IAdapter Adapter)> handlers = new();

        public static void Register(IRp1210Connection connection, IAdapter adapter, Rp1210Handler handler)
        {
            handlers[handler] = (connection, adapter);
        }

        public static void Unregister(Rp1210Handler handler)
        {
            handlers.TryRemove(handler, out _);
        }
    }
}
