namespace Torronix.ApciPlus.ApciWrapper
{
    /// <summary>
    /// Represents the Log data(VceLogDataStruct) part of a log entry in in the VCE Log file
    /// </summary>
    public class VceLogData
    {
        /// <summary>
        /// Message ID, 73 for BCM1, 86 for BCM2
        /// </summary>
        public byte Mid;

        /// <summary>
        /// Log Entry Identity. 
        /// 0 -> traceroute
        /// 1 -> traceback
        /// 2 -> traceroute (BCM 1), traceResult (BCM 2)
        /// 3 -> traceback (BCM 1)
        /// 4 -> debug
        /// </summary>
        public int LogId;

        /// <summary>
        /// Condition of most recent Log entry read since last clear
        /// </summary>
        public byte Type;

        /// <summary>
        /// Number of data bytes that has been read
        /// </summary>
        public uint NumberOfData;

        /// <summary>
        /// Data read
        /// </summary>
        public byte[] LogData;
    }
}
