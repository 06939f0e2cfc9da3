/*
 * Carries one received J1587 message: a byte buffer, the count of valid bytes in Length, a time
 * stamp, and a checksum flag that Mailbox's filtered paths drop when 0.
 */
using System;

namespace Torronix.ApciPlus.Communication.J1587
{
    public class J1587ReceiveMessage
    {
        const int MAX_MESSAGE_LENGTH_MAILBOX = 255;

        public J1587ReceiveMessage(Byte[] message, Byte length, UInt32 time, Byte csOk)
        {
            Message = message;
            Length = length;
            TimeStamp = time;
            CsOk = csOk;
        }

        /// <summary>
        /// Deep copy: the buffer is copied, so later changes to the new message leave other
        /// untouched.
        /// </summary>
        internal J1587ReceiveMessage(J1587ReceiveMessage other)
        {
            Message = new Byte[other.Message.Length];
            other.Message.CopyTo(Message, 0);
            Length = other.Length;
            TimeStamp = other.TimeStamp;
            CsOk = other.CsOk;
        }


        /// <summary>
        /// Creates an empty 255-byte buffer with Length 0; Mailbox uses this form as its PID 192
        /// reassembly buffer.
        /// </summary>
        public J1587ReceiveMessage()
        {
            Message = new Byte[MAX_MESSAGE_LENGTH_MAILBOX];
        }

        public Byte[] Message { get; internal set; }
        public Byte Length { get; set; }
        public UInt32 TimeStamp { get; internal set; }
        public Byte CsOk { get; internal set; }
    }
}
