/*
 * Describes a negative ISO 14229 response. It keeps the SA, the service identifier byte and the
 * negative response code as properties and formats all three into the message. ParameterData is
 * not set by the constructors and can be filled in by code in this assembly.
 */
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Error
{
    public class Iso14229NegativeResponseException : Exception
    {
        /// <summary>
        /// Delegates to the four-argument constructor with no inner exception.
        /// </summary>
        internal Iso14229NegativeResponseException(ushort sa, byte si, byte nrc)
            : this(sa, si, nrc, null)
        {
            SA = sa;
            SI = si;
            Nrc = nrc;
        }

        internal Iso14229NegativeResponseException(ushort sa, byte si, byte nrc, Exception inner)
            : base(CreateMsg(sa, si, nrc), inner)
        {
            SA = sa;
            SI = si;
            Nrc = nrc;
        }

        private static string CreateMsg(ushort sa, byte si, byte nrc)
        {
            // SA prints as four hex digits, so 0x10 becomes "0x0010". SI and NRC print as their
            // enum name followed by two hex digits. A byte with no enum member prints its decimal
            // value in place of a name.
            return String.Format("Negative response code {0} received for SI {1} from SA {2}.", NrcToString(nrc), SiToString(si), SaToString(sa));
        }

        private static string SaToString(ushort sa)
        {
            return string.Format("0x{0:x4}", sa);
        }

        private static string SiToString(byte si)
        {
            return string.Format("{0} (0x{1:x2})", (ServiceIdentifier)si, si);
        }

        private static string NrcToString(byte nrc)
        {
            return string.Format("{0} (0x{1:x2})", (NegativeResponseCode)nrc, nrc);
        }

        public ushort SA { get; private set; }

        public byte SI { get; private set; }

        public byte Nrc { get; private set; }

        public byte[] ParameterData { get; internal set; }
    }
}
