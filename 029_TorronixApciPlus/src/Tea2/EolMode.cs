using System;
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Class that handles EOL mode on SAEJ1587 connections.
    /// </summary>
    public static class EolMode
    {
        /// <summary>
        /// Call this method to inform ApciService that we are entering into eol mode.
        /// </summary>
        public static void Enter(IConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            // Compares by reference, so the connection must use the shared SaeJ1587.Protocol
            // instance itself; an equal but separate object is rejected.
            if (!ReferenceEquals(connection.Protocol, SaeJ1587.Protocol))
            {
                throw new ArgumentException($"Protocol used on connection is not SAEJ1587.");
            }

            // When the broker returns no service, the call is skipped without an error.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection)?.EnterEOLMode();
        }

        /// <summary>
        /// Call this method to inform ApciService that we are leaving eol mode.
        /// </summary>
        public static void Leave(IConnection connection)
        {
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));

            // Same reference check as Enter, so the same connections are accepted and rejected.
            if (!ReferenceEquals(connection.Protocol, SaeJ1587.Protocol))
            {
                throw new ArgumentException($"Protocol used on connection is not SAEJ1587.");
            }

            // As in Enter, a missing service makes this a silent no-op.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection)?.LeaveEOLMode();
        }
    }
}
