namespace Torronix.ApciPlus.Tpf
{
    /// <summary>
    /// RP1210 sizes used by the TCP/IP client.
    /// </summary>
    public static class RP1210Consts
    {
        /// <summary>
        /// Length of the ClientInfo array that an RP1210C GetHardwareStatus fills.
        /// </summary>
        public const int HARDWARE_STATUS_64_LEN = 64;
    }

    /// <summary>
    /// The fBlockOnRead argument of RP1210 ReadMessage.
    /// </summary>
    public enum BlockingIoType : short
    {
        NON_BLOCKING_IO = 0,
        BLOCKING_IO = 1
    }
}
