namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Sub-functions of DynamicallyDefineDataIdentifier (0x2C).
    /// </summary>
    public enum DynamicallyDefineDataIdentifierSubFunction : byte
    {
        /// <summary>
        /// Byte-backed, so a member casts straight to the one-byte sub-function value.
        /// </summary>
        defineByIdentifier = 0x01,
        defineByMemoryAddress = 0x02,
        clearDynamicallyDefinedDataIdentifier = 0x03,
    }
}
