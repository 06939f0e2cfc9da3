using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The software description names more than one hex file.
    /// </summary>
    public class ApciPlusXmlMultipleIntelHexOrSRecordEntriesException : Exception
    {
        internal ApciPlusXmlMultipleIntelHexOrSRecordEntriesException()
            : base("The software description holds more than one Intel HEX or S-record entry.")
        {
        }
    }
}
