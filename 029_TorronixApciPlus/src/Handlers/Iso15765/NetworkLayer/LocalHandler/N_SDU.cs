/*
 * Holds one complete network-layer message together with its address information and message type.
 * When sending, the first constructor copies the finished message and Decompose splits it into a
 * single frame, or into a first frame followed by numbered consecutive frames. When receiving, the
 * second constructor creates an empty unit that the Append overloads fill. They accept either one
 * single frame, or one first frame followed by consecutive frames in sequence-number order.
 * Reassembly state lives in m_length, m_currentLength and m_expectedSN, and IsComplete reports
 * when all announced bytes have arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal class N_SDU
    {
        /// <summary>
        /// Copies exactly length bytes, so messageData must hold at least that many, and marks the
        /// unit complete at once.
        /// </summary>
        public N_SDU(MessageType mType, AI n_ai, byte[] messageData, uint length, bool usePadding, IIso15765AddressConverter converter)
        {
            m_usePadding = usePadding;
            Converter = converter;
            m_Mtype = mType;
            m_N_AI = n_ai;
            m_messageData = new byte[length];
            for (short n = 0; n < length; n++)
            {
                m_messageData[n] = messageData[n];
            }
            m_length = length;
            m_isComplete = true;
        }

        public N_SDU(bool usePadding, IIso15765AddressConverter converter)
        {
            m_usePadding = usePadding;
            Converter = converter;
        }

        public bool Append(SingleFrame pdu)
        {
            // A nonzero length means a single or first frame was already taken, so a second start
            // frame is refused.
            if (m_length != 0)
            {
                return false;
            }
            m_Mtype = MessageType.Diagnostics;
            if (pdu.Format == N_PDU.AddressingFormat.Mixed)
            {
                m_Mtype = MessageType.RemoteDiagnostics;
            }
            m_N_AI = pdu.AI;
            // SF_DL gives the number of bytes copied, so any padding in N_Data beyond it is
            // dropped.
            m_length = pdu.SF_DL;
            m_messageData = new byte[m_length];
            for (int n = 0; n < m_length; n++)
            {
                m_messageData[n] = pdu.N_Data[n];
            }
            m_isComplete = true;
            return true;
        }

        public bool Append(FirstFrame pdu)
        {
            if (m_length != 0)
            {
                return false;
            }
            m_Mtype = MessageType.Diagnostics;
            if (pdu.Format == N_PDU.AddressingFormat.Mixed)
            {
                m_Mtype = MessageType.RemoteDiagnostics;
            }
            m_N_AI = pdu.AI;
            // FF_DL is the total message length announced; only the payload carried by the first
            // frame is copied now.
            m_length = pdu.FF_DL;
            m_messageData = new byte[m_length];
            m_currentLength = (UInt16)pdu.N_Data.Length;
            for (int n = 0; n < m_currentLength; n++)
            {
                m_messageData[n] = pdu.N_Data[n];
            }
            // The first consecutive frame after a first frame must carry sequence number 1.
            m_expectedSN = 1;
            return true;
        }

        public bool Append(ConsecutiveFrame pdu)
        {
            // Refuses while the announced length is below 6, or below 5 when an extension byte is
            // used; this includes the state before any first frame has set m_length.
            if (m_length < (5 + (!m_N_AI.IsExtensionUsed ? 1 : 0)))
            {
                return false;
            }
            if (pdu.SN != m_expectedSN)
            {
                return false;
            }
            int length = pdu.N_Data.Length;
            if ((m_currentLength + length) > m_length)
            {
                if (m_usePadding)
                {
                    // A padded last frame is cut to the bytes still missing; for example FF_DL 10
                    // with 6 bytes received and a 7-byte padded frame copies only 4.
                    length = (UInt16)(m_length - m_currentLength);
                }
                else
                {
                    return false;
                }
            }
            for (int n = 0; n < length; n++)
            {
                m_messageData[m_currentLength + n] = pdu.N_Data[n];
            }
            m_currentLength += length;
            // The method returns true both for a completing frame and for an accepted intermediate
            // frame; false means only that the frame was rejected.
            if (m_currentLength == m_length)
            {
                m_isComplete = true;
                return true;
            }
            else
            {
                m_expectedSN++;
                if (m_expectedSN > 15)
                {
                    // If more than 15 CF messages are sent the SN will restart from zero.
                    m_expectedSN = 0;
                }
            }
            return true;
        }

        public List<N_PDU> Decompose()
        {
            // If the N_SDU is needed we need to decompose it...
            List<N_PDU> list = new List<N_PDU>();
            UInt16 firstFrameMaxLength = 5;
            if (m_N_AI.IsExtensionUsed == false)
            {
                firstFrameMaxLength = 6;
            }
            // The single-frame limit is one more than the first-frame payload: 7 bytes normally,
            // or 6 with an extension byte, since the single-frame PCI is one byte shorter.
            if (m_length > (firstFrameMaxLength + 1))
            {
                // This N_SDU needs to be decomposed in multiple Ciffres
                DecomposeMultiple(list, firstFrameMaxLength);
            }
            else if (m_isComplete)
            {
                // This N_SDU needs to be decomposed as one Cifrrum if it is complette
                list.Add(new SingleFrame(m_N_AI, m_messageData, (byte)m_length, m_usePadding, Converter));
            }
            // The messageData can be updated later if we change the state of the N_SDU...
            return list;
        }

        /// <summary>
        /// For example a 20-byte normal-addressing message gives a first frame with 6 bytes, then
        /// consecutive frames with 7 and 7 bytes and sequence numbers 1 and 2.
        /// </summary>
        private void DecomposeMultiple(List<N_PDU> list, UInt16 firstFrameLength)
        {
            // The message is first partitioned into FF and the rest in CF
            byte[] N_Data = new byte[firstFrameLength];
            for (int n = 0; n < firstFrameLength; n++)
            {
                N_Data[n] = m_messageData[n];
            }
            FirstFrame ff = new FirstFrame(m_N_AI, N_Data, m_length, m_usePadding, Converter);
            list.Add(ff);

            byte expSN = 1;
            // This local counter hides the field of the same name, so decomposing leaves the
            // reception state untouched.
            int m_currentLength = firstFrameLength;
            while (m_currentLength < m_length)
            {
                // A consecutive frame carries one byte more than a first frame, and the last one
                // takes only the remainder.
                int lengthMax = firstFrameLength + 1;
                if (((int)m_length - m_currentLength) < lengthMax)
                {
                    lengthMax = (int)m_length - m_currentLength;
                }
                N_Data = new byte[lengthMax];
                for (int n = 0; n < lengthMax; n++)
                {
                    N_Data[n] = m_messageData[m_currentLength + n];
                }
                ConsecutiveFrame cf = new ConsecutiveFrame(m_N_AI, N_Data, expSN, m_usePadding, Converter);
                list.Add(cf);
                m_currentLength += lengthMax;
                expSN++;
                if (expSN > 15)
                {
                    // If more than 15 CF messages are sent the SN will restart from zero.
                    expSN = 0;
                }
            }
        }


        public bool IsComplete
        {
            get
            {
                return (m_isComplete);
            }
        }
        public MessageType MessageType
        {
            get
            {
                return (m_Mtype);
            }
        }
        public AI AI
        {
            get
            {
                return (m_N_AI);
            }
        }
        /// <summary>
        /// Callers receive the internal array itself, not a copy.
        /// </summary>
        public byte[] MessageData
        {
            get
            {
                return (m_messageData);
            }
        }
        public uint Length
        {
            get
            {
                return (m_length);
            }
        }

        public IIso15765AddressConverter Converter
        {
            get;
            private set;
        }

        private MessageType m_Mtype;
        private AI m_N_AI;
        private bool m_isComplete = false;
        private byte[] m_messageData;
        private UInt32 m_length = 0;
        private int m_currentLength = 0;
        private byte m_expectedSN;
        private bool m_usePadding = false;
    }
}
