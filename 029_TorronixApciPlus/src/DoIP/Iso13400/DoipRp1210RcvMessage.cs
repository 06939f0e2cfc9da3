/*
 * Wraps a received frame whose first 4 bytes are a timestamp and whose DoIP data begins at offset
 * 4, and prefixes the log text with that time.
 */
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    #region DoipRp1210RcvMessage

    class DoipRp1210RcvMessage : DoipRcvMessageBase, ILogTraffic
    {
        private readonly uint timestamp;

        public DoipRp1210RcvMessage(byte[] buffer, int length, int timestampweight)
            : base(buffer, 4, length - 4)
        {
            // Converts the raw timestamp by multiplying it by the weight and dividing by 1000; for
            // example, raw 3000 with weight 10 gives 30.
            timestamp = (uint)((double)BitConverterEx.ToUInt64(buffer, 0, 4, true) * timestampweight / 1000.0);
        }

        public DoipRp1210RcvMessage(DoipRp1210RcvMessage message, bool truncate)
            : base(message, truncate)
        {
            timestamp = message.timestamp;
        }






        public override string ToString()
        {
            return FormatTimestamp() + base.ToString();
        }

        private string FormatTimestamp()
        {
            return "[" + timestamp.ToString() + " ms] ";
        }
    }

    #endregion
}
