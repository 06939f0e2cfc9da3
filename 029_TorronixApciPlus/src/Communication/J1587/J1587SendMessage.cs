/*
 * Holds an outgoing J1587 message in a fixed 255-byte buffer, with its priority, a target mailbox
 * number, a wanted-answer count and a timeout.
 */
using System;

namespace Torronix.ApciPlus.Communication.J1587
{
    public class J1587SendMessage
    {
        /* J1708 / J1587 message structure 
        Message[0] Source Address
        Message[1] PID [ 1 byte] or [2 bytes]  */
        const int MAX_MESSAGE_LENGTH_SEND = 255;

        public byte MailboxNumber { get; set; }
        public UInt32 NumberOfWantedAnswers { get; set; }
        public UInt32 Timeout { get; set; }

        private byte[] data = new byte[MAX_MESSAGE_LENGTH_SEND];

        /// <summary>
        /// Array.Copy throws when dataBytes is null or longer than the 255-byte buffer.
        /// </summary>
        public J1587SendMessage(Byte[] dataBytes, Byte priority)
        {
            System.Array.Copy(dataBytes, data, dataBytes.Length);
            Length = dataBytes.Length;
            Priority = priority;
        }

        /// <summary>
        /// Copies only the first Length bytes of the other buffer, then the remaining settings.
        /// </summary>
        public J1587SendMessage(J1587SendMessage other)
        {
            System.Array.Copy(other.MessageData, data, other.Length);
            Length = other.Length;
            Priority = other.Priority;
            MailboxNumber = other.MailboxNumber;
            Timeout = other.Timeout;
            NumberOfWantedAnswers = other.NumberOfWantedAnswers;
        }

        public Byte[] MessageData
        {
            get { return data; }
            internal set
            {
                data = value;
                Length = value.Length;
            }
        }

        public Byte Priority { get; }
        public int Length { get; set; }

        /// <summary>
        /// Writes at Length and then advances it; writing at an index past the buffer's end throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void Add(Byte value)
        {
            data[Length++] = value;
        }
    }
}
