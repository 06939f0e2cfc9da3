/*
 * Represents an ISO 15765 first frame, either built from a total message length for sending or
 * parsed from a received CAN frame. Its two PCI bytes hold the type nibble 1 and a 12-bit FF_DL
 * split across them.
 */
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal class FirstFrame : N_PDU
    {
        private const int FIRST_FRAME_PCI_LENGTH = 2;

        public FirstFrame(AI n_ai, byte[] N_Data, uint FF_DL, bool usePadding, IIso15765AddressConverter converter)
            : base(n_ai, N_Data, usePadding, converter)
        {
            m_PCI = new byte[2];
            m_PCI[0] = 0x10;
            // FF_DL 0x123 gives PCI 0x11 0x23; bits above the low 12 are dropped, so 0x1005 reads
            // back as 5.
            m_PCI[0] |= (byte)((FF_DL >> 8) & 0x0F);
            m_PCI[1] = (byte)(FF_DL & 0xFF);
            if (dlc > 8 || AI.TAType == TAType.Functional)
            {
                State = PduState.NotValid;
            }
        }

        public FirstFrame(Identifier identifier, byte dlc, byte[] data, uint timeStamp, IIso15765AddressConverter converter)
            : base(identifier, data, timeStamp, false, converter)
        {
            int shift = AI.IsExtensionUsed ? 1 : 0;
            int payloadLength = dlc - FIRST_FRAME_PCI_LENGTH - shift;
            // On malformed input the frame keeps an empty payload and zeroed PCI, so FF_DL reads 0
            // and State is NotValid.
            if (data == null || payloadLength < 0 || dlc > data.Length || data.Length < shift + 2)
            {
                m_N_Data = new byte[0];
                m_PCI = new byte[2];
                State = PduState.NotValid;
                return;
            }

            m_N_Data = new byte[payloadLength];
            for (int i = 0; i < payloadLength; i++)
            {
                m_N_Data[i] = data[i + FIRST_FRAME_PCI_LENGTH + shift];
            }

            m_PCI = new byte[2];
            m_PCI[0] = data[shift];
            m_PCI[1] = data[shift + 1];
            if (dlc > 8 || AI.TAType == TAType.Functional)
            {
                State = PduState.NotValid;
            }
        }

        public ushort FF_DL
        {
            get
            {
                // Reassembles the 12-bit length from the low nibble of the first PCI byte and all
                // of the second.
                return (ushort)(((m_PCI[0] & 0x0F) << 8) | m_PCI[1]);
            }
        }
    }
}
