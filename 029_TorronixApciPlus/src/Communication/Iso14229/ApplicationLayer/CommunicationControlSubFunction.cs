namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Sub-function codes 0x00 to 0x03 set reception and transmission on or off.
    /// </summary>
    public enum CommunicationControlSubFunction
    {
        /// <summary>
        /// Activate the transmission and reception of network communication
        /// </summary>
        enableRxAndTx = 0x00,

        /// <summary>
        /// Deactivate the transmission of network communication and activate the reception of network communication
        /// </summary>
        enableRxAndDisableTx = 0x01,

        /// <summary>
        /// Deactivate the reception of network communication and activate the transmission of network communication
        /// </summary>
        disableRxAndEnableTx = 0x02,

        /// <summary>
        /// Deactivate the transmission and reception of network communication
        /// </summary>
        disableRxAndTx = 0x03,
    }
}
