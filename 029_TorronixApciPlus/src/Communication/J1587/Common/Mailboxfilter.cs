/*
 * Holds five 16-bit J1587 filter fields in a sequential-layout struct, with properties that read
 * and write those struct fields directly. Mailbox stores copies made with the copy constructor and
 * treats a field value of 9999 as matching any byte.
 */
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Communication.J1587.Common
{
    public class MailboxFilter
    {
        internal Filter filter;

        public MailboxFilter(ushort SendMID, ushort PID, ushort RecMID, ushort PCMD, ushort PPID)
        {
            filter = new()
            {
                wSendMID = SendMID,
                wPID = PID,
                wRecMID = RecMID,
                wPCMD = PCMD,
                wPPID = PPID
            };
        }

        /// <summary>
        /// Copies field by field, so the new filter is independent of other.
        /// </summary>
        public MailboxFilter(MailboxFilter other)
        {
            filter = new()
            {
                wSendMID = other.SendMID,
                wPID = other.PID,
                wRecMID = other.RecMID,
                wPCMD = other.PCMD, 
                wPPID = other.PPID
            };
        }

        /// <summary>
        /// Sequential layout with 4-byte packing fixes the order and offsets of the five ushort
        /// fields for marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        internal struct Filter
        {
            public ushort wSendMID;
            public ushort wPID;
            public ushort wRecMID;
            public ushort wPCMD;
            public ushort wPPID;
        }

        /// <summary>
        /// Filter is a struct, so this instance keeps its own copy of the value passed in.
        /// </summary>
        internal MailboxFilter(Filter filter)
        {
            this.filter = filter;
        }

        public ushort SendMID { get => filter.wSendMID; set => filter.wSendMID = value; }
        public ushort PID { get => filter.wPID; set => filter.wPID = value; }
        public ushort RecMID { get => filter.wRecMID; set => filter.wRecMID = value; }
        public ushort PCMD { get => filter.wPCMD; set => filter.wPCMD = value; }
        public ushort PPID { get => filter.wPPID; set => filter.wPPID = value; }

        /// <summary>
        /// Prints the raw numeric values, including any 9999 wildcards.
        /// </summary>
        public override string ToString()
        {
            const string format = "SendMID:{0}, PID:{1}, RecMid:{2}, PCMD:{3}, PPID:{4}";
            return string.Format(format, filter.wSendMID, filter.wPID, filter.wRecMID, filter.wPCMD, filter.wPPID);
        }
    }
}
