namespace Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer
{
    /// <summary>
    /// Provides service primitives for sending data.
    /// </summary>
    public interface ILogicalLinkControlServices
    {
        /// <summary>
        /// Gets a value that indicates whether the underlying communication is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the logical link control data service primitives.
        /// </summary>
        IL_Data L_Data { get; }
    }
}
