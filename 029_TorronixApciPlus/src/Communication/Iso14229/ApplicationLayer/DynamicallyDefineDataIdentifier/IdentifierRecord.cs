using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    /// <summary>
    /// One source of a define-by-identifier request: the source data identifier (high byte first),
    /// the one-based position in its record and the number of bytes taken from there.
    /// </summary>
    public class IdentifierRecord
    {
        public ushort OriginalDataIdentifier;

        public byte PositionInDataRecord;

        public byte DataSize;

        internal void CompleteMessage(List<byte> message)
        {
            message.Add((byte)(OriginalDataIdentifier >> 8));
            message.Add((byte)(OriginalDataIdentifier & 0x00FF));
            message.Add(PositionInDataRecord);
            message.Add(DataSize);
        }
    }
}
