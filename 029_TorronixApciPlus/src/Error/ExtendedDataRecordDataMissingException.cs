using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A response holds fewer bytes than an extended data record needs.
    /// </summary>
    public class ExtendedDataRecordDataMissingException : Exception
    {
        /// <summary>
        /// Example: a record needing 6 bytes with 4 left gives "needs 6 bytes, 4 are left"; length
        /// is a byte, so at most 255.
        /// </summary>
        internal ExtendedDataRecordDataMissingException(ExtendedDataRecordNumber recordNumber, byte length, int available)
            : base(string.Format("Extended data record {0} needs {1} bytes, {2} are left in the response.", recordNumber, length, available))
        {
            RecordNumber = recordNumber;
            Length = length;
            Available = available;
        }

        public ExtendedDataRecordNumber RecordNumber { get; private set; }

        public byte Length { get; private set; }

        public int Available { get; private set; }
    }
}
