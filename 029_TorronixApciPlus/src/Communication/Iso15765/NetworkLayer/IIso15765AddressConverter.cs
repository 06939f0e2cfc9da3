using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    /// <summary>
    /// Maps between CAN identifiers plus payload and address information in both directions. The
    /// Try methods return false when no mapping exists; in that case the out values should not be
    /// used.
    /// </summary>
    public interface IIso15765AddressConverter : ICloneable
    {
        bool TryGetCanIdFromAI(MessageType messageType, AI ai, out Identifier canId, out byte[] canData);
        /// <summary>
        /// Periodic variants are separate from plain diagnostic mapping, so periodic traffic can
        /// use different identifiers.
        /// </summary>
        bool TryGetPeriodicCanIdFromAI(MessageType messageType, AI ai, out Identifier canId, out byte[] canData);
        bool TryGetAIFromCanId(Identifier canId, byte[] canData, out AI ai);
        bool TryGetPeriodicAIFromCanId(Identifier canId, byte[] canData, out AI ai);

        /// <summary>
        /// Used for matching incoming diagnostic messages
        /// </summary>
        Iso15765AddressFilter Iso15765AdressFilter { get; }

        /// <summary>
        /// Used for matching incoming peer diagnostic messages received by master
        /// </summary>
        Iso15765AddressFilter RemoteIso15765AdressFilter { get; }

    }
}
