namespace Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer
{
    /// <summary>
    /// Provides service primitives for sending data.
    /// </summary>
    public interface IL_Data
    {
        /// <summary>
        /// Instruct layer 2 to send data.
        /// This primitive asynchronously performs the service and uses Confirm to indicate its completion.
        /// </summary>
        /// <param name="dlc">Must have 0x0 &lt;= 8 value</param>
        void Request(Identifier identifier, byte dlc, byte[] data);

        /// <summary>
        /// Raised when a Request finishes, with its transfer status and any exception.
        /// </summary>
        event L_Data.ConfirmDelegate Confirm;
        /// <summary>
        /// Raised for each received frame, with its identifier, length, data and timestamp.
        /// </summary>
        event L_Data.IndicationDelegate Indication;
        /// <summary>
        /// Sends a frame and returns a result, unlike Request, which reports through Confirm.
        /// </summary>
        RequestResult RequestConfirm(Identifier identifier, byte dlc, byte[] data);
    }
}
