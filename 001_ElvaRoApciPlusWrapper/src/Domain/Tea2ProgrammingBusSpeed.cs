namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// For APCIm_BusSpeed. For CAN only 250 CAN, 500 CAN and Speed_DontCare. For UART all values are possible.
    /// But in practice the CM1 is limited to 19200 since the board ID by default is not set.
    /// SP2 is a 32-bit processor which is only detected during the handshake procedure when the UART speed is set to 19200 baud or slower.
    /// APCIm_...
    /// </summary>
    public enum Tea2ProgrammingBusSpeed
    {
        /// <summary>
        /// Zero is the only value valid on every bus; CAN speeds are not listed here.
        /// </summary>
        DontCare = 0, // All Buses

        /// <summary>
        /// Values one to six rise with the baud rate, so numeric comparisons order them by speed.
        /// </summary>
        APCI_BAUDRATE_9600 = 1, // UART

        APCI_BAUDRATE_14400 = 2, // UART

        APCI_BAUDRATE_19200 = 3, // UART

        APCI_BAUDRATE_38400 = 4, // UART

        APCI_BAUDRATE_57600 = 5, // UART

        APCI_BAUDRATE_115200 = 6, // UART
    }
}
