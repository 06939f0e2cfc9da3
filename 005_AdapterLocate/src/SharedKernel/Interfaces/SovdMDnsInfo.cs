namespace AdapterLocate.SharedKernel.Interfaces;

/// <summary>
/// Represents SOVD mDNS information with access URL path and network properties.
/// </summary>
internal class SovdMDnsInfo : ISovdMDnsInfo
{
    /// <summary>
    /// Gets the service name.
    /// </summary>
    public string ServiceName { get; set; } = null!;

    /// <summary>
    /// Gets the IP address.
    /// </summary>
    public string IPAddress { get; set; } = null!;

    /// <summary>
    /// Gets the port number.
    /// </summary>
    public ushort Port { get; set; }

    /// <summary>
    /// Gets the access URL path.
    /// </summary>
    public string AccessUrl { get; set; } = null!;

    /// <summary>
    /// Gets the chassis ID.
    /// </summary>
    public string ChassisId { get; set; } = null!;

    /// <summary>
    /// Gets the VIN.
    /// </summary>
    public string Vin { get; set; } = null!;

}
