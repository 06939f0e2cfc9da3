/*
 * Represents an ISO 15765 flow control frame with three PCI bytes (flow status, block size and
 * STmin) and no payload. It is either built for sending or parsed from a received CAN frame.
 */
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal class FlowControlFrame : N_PDU
    {
        /// <summary>
        /// Values match the low nibble of the first PCI byte after the 0x3 type nibble.
        /// </summary>
        public enum FlowStatus
        {
            ContinueToSend = 0,
            Wait = 1,
            Overflow = 2
        }

        public FlowControlFrame(AI n_ai, FlowStatus FS, byte BS, byte STmin, bool usePadding, IIso15765AddressConverter converter)
            : base(n_ai, null, usePadding, converter)
        {
            m_PCI = new byte[3];
            m_PCI[0] = 0x30;
            m_PCI[0] |= (byte)((byte)FS & 0x0F);
            m_PCI[1] = BS;
            m_PCI[2] = STmin;
            if (dlc > 8 || AI.TAType == TAType.Functional)
            {
                State = PduState.NotValid;
            }
        }

        public FlowControlFrame(Identifier identifier, byte dlc, byte[] data, uint timeStamp, IIso15765AddressConverter converter)
            : base(identifier, data, timeStamp, false, converter)
        {
            int shift = AI.IsExtensionUsed ? 1 : 0;
            m_N_Data = null;
            m_PCI = new byte[3];
            // All three PCI bytes must lie within both dlc and the buffer after any extension
            // byte. Otherwise the PCI stays zeroed, so FS reads ContinueToSend and BS and STmin
            // read 0.
            if (data == null || dlc < shift + m_PCI.Length || data.Length < shift + m_PCI.Length)
            {
                State = PduState.NotValid;
                return;
            }

            m_PCI[0] = data[shift];
            m_PCI[1] = data[shift + 1];
            m_PCI[2] = data[shift + 2];
            if (dlc > 8 || AI.TAType == TAType.Functional)
            {
                State = PduState.NotValid;
            }
        }

        public FlowStatus FS
        {
            get
            {
                // Nibble values 3 to 15 give FlowStatus values with no named member.
                return (FlowStatus)(m_PCI[0] & 0x0F);
            }
        }

        public byte BS
        {
            get
            {
                return m_PCI[1];
            }
        }

        public byte STmin
        {
            get
            {
                return m_PCI[2];
            }
        }
    }
}
