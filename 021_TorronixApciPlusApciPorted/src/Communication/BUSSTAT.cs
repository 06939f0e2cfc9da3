namespace Torronix.ApciPlus.ApciPorted.Communication
{
    /// <summary>
    /// Wrapper for MAT_T_BUSSTAT
    /// </summary>
    internal class BUSSTAT
    {
        /// <summary>
        /// Bus load in percent
        /// </summary>
        public double dPercentBusLoad;

        /// <summary>
        /// Avarage of the bit time between chars
        /// </summary>
        public double dAvgBitTimeBetweenChars;

        /// <summary>
        /// Number of check sum errors on the bus
        /// </summary>
        public uint ulNumberOfChecksumErrors;

        /// <summary>
        /// Elements in the in queue
        /// </summary>
        public uint ulInQueueSize;

        /// <summary>
        /// Number of messages on the bus
        /// </summary>
        public uint ulNumberOfMessages;

        /// <summary>
        /// Number of characters on the bus
        /// </summary>
        public uint ulNumberOfCharacters;
    }
}
