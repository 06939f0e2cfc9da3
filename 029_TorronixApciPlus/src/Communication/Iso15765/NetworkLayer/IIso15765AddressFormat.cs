/*
 * Converts between an AI and a CAN identifier with data bytes, in both directions. Each Try method
 * returns false when the conversion fails. The type also exposes its addressing format and address
 * filter.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public interface IIso15765AddressFormat : ICloneable
    {
        bool TryGetAI(Identifier canId, byte[] canData, out AI ai);
        bool TryGetCanId(AI ai, out Identifier canId, out byte[] canData);

        Iso15765Addressing AddressFormat { get; }

        Iso15765AddressFilter Iso15765AddressFilter { get; }
    }
}
