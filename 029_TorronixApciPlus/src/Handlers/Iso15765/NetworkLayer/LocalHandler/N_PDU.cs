/*
 * Represents one ISO 15765-2 network protocol data unit, meaning a single CAN frame, and serves as
 * the base for the frame kinds built elsewhere. The first constructor is for outgoing frames: it
 * takes address information and payload directly. The second is for received frames: it checks the
 * CAN identifier and maps it to address information through the converter. The properties then
 * produce the on-wire identifier, DLC and data bytes from the address information, the PCI bytes
 * and the payload. The addressing format, normal fixed or mixed, is chosen only from whether the
 * address information uses an extension byte.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal abstract class N_PDU
    {
        internal bool m_usePadding = false;
        internal IIso15765AddressConverter converter;

        /// <summary>
        /// Outgoing path: no identifier checks are made here, and State is left at its default,
        /// Initial.
        /// </summary>
        public N_PDU(AI n_ai, byte[] N_Data, bool usePadding, IIso15765AddressConverter converter)
        {
            this.converter = converter;
            m_N_AI = n_ai;
            m_N_Data = N_Data;
            Format = AddressingFormat.NormalFixed;
            if (m_N_AI.IsExtensionUsed)
            {
                Format = AddressingFormat.Mixed;
            }
            m_usePadding = usePadding;
        }

        /// <summary>
        /// Receive path: a rejected frame is signalled only through State being NotValid, which the
        /// factory treats as not addressed to this node.
        /// </summary>
        public N_PDU(Identifier identifier, byte[] data, uint timeStamp, bool usePadding, IIso15765AddressConverter converter)
        {
            this.converter = converter;
            if (identifier.ExtensionFlag != 1)
            {
                // Standard (11bit) identifier is not allowed in ISO 15765 -2.
                State = PduState.NotValid;
                return;
            }
            m_usePadding = usePadding;
            if (m_usePadding && data.Length < 8)
            {
                // If the padding is used we expect that the PDU has 8 bytes
                State = PduState.NotValid;
                return;
            }
            if (!this.converter.TryGetAIFromCanId(identifier, data, out m_N_AI))
            {
                // This message not for me
                State = PduState.NotValid;
            }
            // Assumes normal fixed addressing format
            Format = AddressingFormat.NormalFixed;
            // Change to mixed format if MAE is used.
            if (AI.IsExtensionUsed)
            {
                Format = AddressingFormat.Mixed;
            }
            // Only this constructor sets TimeStamp, so outgoing PDUs keep 0.
            TimeStamp = timeStamp;
        }

        public byte[] N_Data
        {
            get
            {
                return m_N_Data;
            }
        }

        public AI AI
        {
            get
            {
                return m_N_AI;
            }
        }

        public byte[] PCI
        {
            get
            {
                return m_PCI;
            }
        }

        public N_PCItype N_PCItype
        {
            get
            {
                // The frame kind is the upper nibble of the first PCI byte; for example 0x10
                // shifts to 1.
                return (N_PCItype)(m_PCI[0] >> 4);
            }
        }

        public Identifier identifier
        {
            get
            {
                var id = new Identifier();
                // Convert AI to 29 bit CAN ID
                var msgType = Format == AddressingFormat.Mixed ? MessageType.RemoteDiagnostics : MessageType.Diagnostics;
                if (!converter.TryGetCanIdFromAI(msgType, m_N_AI, out id, out _))
                {
                    // This could happen if there is a bug in the IIso15765AddressConverter implementation.
                    throw new InvalidOperationException("Could not create CAN ID.");
                }
                return id;
            }
        }

        public byte dlc
        {
            get
            {
                if (m_usePadding)
                    return 8;

                //  N_Data could be null for a flow control pdu
                int N_DataLength = N_Data == null ? 0 : N_Data.Length;
                // Without padding the DLC is the sum of the bytes actually sent; for example a
                // mixed frame with 1 PCI byte and 3 data bytes gives 1 + 1 + 3 = 5.
                return (byte)((Format == AddressingFormat.Mixed ? 1 : 0) + PCI.Length + N_DataLength);
            }
        }

        public byte[] data
        {
            get
            {
                //  N_Data could be null for a flow control pdu
                int N_DataLength = N_Data == null ? 0 : N_Data.Length;

                int mixedAddressingLength = Format == AddressingFormat.Mixed ? 1 : 0;

                // With padding the array is always 8 bytes, and any bytes not written below stay
                // zero; for example mixed, PCI 1 byte and 3 data bytes yields AE, PCI, d0, d1, d2,
                // 0, 0, 0.
                var bytes = new byte[m_usePadding ? 8 : mixedAddressingLength + PCI.Length + N_DataLength];

                // In mixed addressing the address extension byte comes first and shifts the PCI
                // and payload by one position.
                if (mixedAddressingLength == 1)
                    bytes[0] = m_N_AI.AEbyte;

                for (int n = 0; n < PCI.Length; n++)
                    bytes[n + mixedAddressingLength] = PCI[n];

                for (int n = 0; n < N_DataLength; n++)
                    bytes[n + mixedAddressingLength + PCI.Length] = N_Data[n];

                return bytes;
            }
        }
        /// <summary>
        /// Settable so the transmitter can record the confirm result on the PDU after a send.
        /// </summary>
        public PduState State { get; set; }
        public uint TimeStamp { get; }
        public AddressingFormat Format { get; }
        private AI m_N_AI;
        protected byte[] m_N_Data;
        /// <summary>
        /// This class never assigns it, yet PCI, N_PCItype, dlc and data all read it, so it must be
        /// set before any of them is used.
        /// </summary>
        protected byte[] m_PCI;
        public enum AddressingFormat
        {
            NormalFixed,
            Extended,
            Mixed
        }
        ///<summary>Table 2 – State of a confirm service request.</summary>
        public enum PduState
        {
            Initial,
            Requested,
            TransmitConfirmed,
            TransmitNotComplete,
            ConfirmTimeout,
            RequestFailed,
            NotValid
        }
    }
}
