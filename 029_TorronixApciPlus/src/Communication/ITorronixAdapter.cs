namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Identity data read from the smartcable.
    /// </summary>
    public interface ISmartcableInfo
    {
        /// <summary>
        /// Smartcable version
        /// </summary>
        string BootVersion { get; }

        /// <summary>
        /// Smartcable software version
        /// </summary>
        string SoftwareVersion { get; }

        /// <summary>
        /// Serial number of the smartcable.
        /// </summary>
        string SerialNumber { get; }
        string HardwareRevision { get; }
        string ProductionDate { get; }
        string PartNumber { get; }
    }

    /// <summary>
    /// Adapter-specific queries; each takes an optional connection and accepts null.
    /// </summary>
    public interface ITorronixAdapter
    {
        /// <summary>
        /// Hardware type; NotDetermined when the hardware is absent or unavailable.
        /// </summary>
        AdapterType GetAdapterType(IConnection connection = null);
        string GetPartnumber(IConnection connection = null);
        string GetSerialNumber(IConnection connection = null);

        /// <summary>
        /// returns the nickname of the J2534-compliant device (Vocom2- smartcable)
        /// </summary>
        string GetNickname(IConnection connection = null);

        /// <summary>
        /// Whether a smartcable is present.
        /// </summary>
        bool IsSmartcablePresent(IConnection connection = null);
        /// <summary>
        /// Details of the smartcable.
        /// </summary>
        ISmartcableInfo GetSmartcableInfo(IConnection connection = null);
    }
}
