using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// The connections that are open for addressing: a connection is added when it is created and
    /// removed when it is disposed.
    /// </summary>
    internal static class AddressManager
    {
        private static readonly HashSet<IConnection> connections = new HashSet<IConnection>();

        internal static void Add(IConnection connection)
        {
            lock (connections)
            {
                connections.Add(connection);
            }
        }

        internal static void Remove(IConnection connection)
        {
            lock (connections)
            {
                connections.Remove(connection);
            }
        }
    }
}
