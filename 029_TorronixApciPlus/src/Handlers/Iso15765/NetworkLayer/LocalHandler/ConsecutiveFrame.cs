/*
 * Represents an ISO 15765 consecutive frame. It is either built for sending from a sequence number
 * and payload, or parsed from a received CAN frame. It keeps one PCI byte whose high nibble is 2
 * and whose low nibble is the sequence number.
 */
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal class ConsecutiveFrame : N_PDU
    {
        private const int CONSECUTIVE_FRAME_PCI_LENGTH = 1;

        public ConsecutiveFrame(AI n_ai, byte[] N_Data, byte SN, bool usePadding, IIso15765AddressConverter converter)
            : base(n_ai, N_Data, usePadding, converter)
        {
            m_PCI = new byte[1];
            m_PCI[0] = 0x20;
            // Only the low four bits of SN are kept, so SN 0x13 gives PCI 0x23 and the sequence
            // number wraps from 15 to 0.
            m_PCI[0] |= (byte)(SN & 0x0F);
            if (dlc > 8 || AI.TAType == TAType.Functional)
            {
                State = PduState.NotValid;
            }
        }

        public ConsecutiveFrame(Identifier identifier, byte dlc, byte[] data, uint timeStamp, IIso15765AddressConverter converter)
            : base(identifier, data, timeStamp, false, converter)
        {
            // With an address extension the first data byte is not PCI, so PCI and payload start
            // one byte later; for dlc 8 this leaves 6 payload bytes instead of 7.
            int shift = AI.IsExtensionUsed ? 1 : 0;
            int payloadLength = dlc - CONSECUTIVE_FRAME_PCI_LENGTH - shift;
            if (data == null || payloadLength < 0 || dlc > data.Length)
            {
                m_N_Data = new byte[0];
                m_PCI = new byte[1];
                State = PduState.NotValid;
                return;
            }

            m_N_Data = new byte[payloadLength];
            for (int i = 0; i < payloadLength; i++)
            {
                m_N_Data[i] = data[i + CONSECUTIVE_FRAME_PCI_LENGTH + shift];
            }

            m_PCI = new byte[1];
            m_PCI[0] = data[shift];
            if (dlc > 8 || AI.TAType == TAType.Functional)
            {
                State = PduState.NotValid;
            }
        }

        public byte SN
        {
            get
            {
                return (byte)(m_PCI[0] & 0x0F);
            }
        }
    }
}
