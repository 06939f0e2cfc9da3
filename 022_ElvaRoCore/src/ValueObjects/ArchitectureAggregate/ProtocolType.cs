namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate
{
    /// <summary>
    /// Enumerates the supported communication protocols for ECU diagnostics and programming.
    /// </summary>
    public enum ProtocolType : byte
    {
        /// <summary>
        /// ISO 15765 (UDS over CAN) protocol.
        /// </summary>
        Iso15765,
        /// <summary>
        /// SAE J1587 protocol.
        /// </summary>
        J1587,
        /// <summary>
        /// SAE J1939 protocol.
        /// </summary>
        J1939,
        /// <summary>
        /// ISO 13400 (DoIP) protocol.
        /// </summary>
        Iso13400,
        /// <summary>
        /// SOVD (Service Oriented Vehicle Diagnostics) protocol.
        /// </summary>
        Sovd
    }
}
