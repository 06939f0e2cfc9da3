/*
 * Rebuilds one message from numbered sections: the constructor takes the first section's header
 * and data, and Append adds later sections only when their section number is the next one expected
 * and their leading byte matches the stored one. IsComplete compares the received section count
 * and the byte count against the values taken from the first section. Both methods strip header
 * bytes from the list passed in, so the caller's list is changed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.ApciPorted.Monitoring
{
    /// <summary>
    /// A class that manages multi-section message monitoring
    /// </summary>
    internal class CMultiSectionMsg
    {
        //the max length of a multi section message
        private readonly byte m_totalLength;
        //the total amount of sections
        private readonly byte m_total;
        //the current amount of sections
        private byte m_current = 0;
        //List containing all parts of the message
        private readonly List<byte> m_msg = new List<byte>();

        internal CMultiSectionMsg(List<byte> pMsg, byte pidPage)
        {
            // On page 1, the 0xFF marker goes in front, and Append checks for it at index 0.
            if (pidPage == 1)
            {
                m_msg.Add(0xFF);
            }
            byte first = pMsg.First();
            pMsg.RemoveAt(0);
            m_msg.Add(first);

            // The high nibble of the second byte is the number of the last section, compared with
            // m_current in IsComplete.
            m_total = (byte)(pMsg.First() >> 4);
            pMsg.RemoveAt(0);

            m_totalLength = pMsg.First();
            pMsg.RemoveAt(0);

            // Example with page 0, first byte 0x10 and length byte 5: the stored bytes start
            // [0x10, 5] and m_totalLength becomes 7, which counts these two bytes plus 5 data
            // bytes.
            if ((pidPage > 0) || (first < 254))
            {
                m_msg.Add(m_totalLength);
                m_totalLength++;
            }
            m_totalLength++;

            m_msg.AddRange(pMsg);
        }

        /// <summary>
        /// The message counts as complete only when the last section number has been reached and
        /// the stored byte count equals m_totalLength exactly.
        /// </summary>
        internal bool IsComplete()
        {
            return (m_total == m_current) && (m_msg.Count > 0) && (m_msg.Count == m_totalLength);
        }

        internal List<byte> GetMsg()
        {
            return m_msg;
        }

        internal void Append(List<byte> pMsg, byte pidPage)
        {
            var first = pMsg.First();
            pMsg.RemoveAt(0);

            // The low nibble is this section's number; the first section counts as 0, so the first
            // Append needs 1.
            var current = (byte)(pMsg.First() & 0x0F);
            pMsg.RemoveAt(0);

            if (current != (m_current + 1))
            {
                return;
            }
            // m_current advances before the leading-byte check, so a section that fails that check
            // is still counted but adds no data.
            m_current = current;

            int iIdx = 0;
            if (pidPage == 1)
            {
                if (m_msg[iIdx] != 0xFF)
                {
                    return;
                }
                iIdx++;
            }
            if (first != m_msg[iIdx])
            {
                return;
            }
            if (pMsg.Count > 0)
            {
                m_msg.AddRange(pMsg);
            }
        }
    }
}
