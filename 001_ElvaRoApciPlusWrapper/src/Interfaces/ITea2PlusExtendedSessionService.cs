/*
 * Enters and leaves a session on a connection, either connection-wide or for one node; each call
 * takes an attempt count that defaults to 1.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Interfaces
{
    public interface ITea2PlusExtendedSessionService
    {
        void LeaveNodeSession(IConnection connection, INodeId nodeId, ushort numberOfAttempts = 1);

        void EnterNodeSession(IConnection connection, INodeId nodeId, ushort numberOfAttempts = 1);

        void LeaveSession(IConnection connection, ushort numberOfAttempts = 1);

        /// <summary>
        /// Can also disable DTC setting and broadcast, both off by default.
        /// </summary>
        void EnterSession(IConnection connection, ushort numberOfAttempts = 1, bool disableDtcSetting = false, bool disableBroadcast = false);
    }
}
