namespace AdapterLocate.SharedKernel.Interfaces;

/// <summary>
/// Represents a service instance discovered via mDNS.
/// </summary>
public interface IMDnsInfo
{
    /// <summary>
    /// Gets the service type name.
    /// </summary>
    string ServiceName { get; }

    /// <summary>
    /// Gets the IP address of the host.
    /// </summary>
    string IPAddress { get; }
}

/// <summary>
/// Represents SOVD service information discovered via mDNS.
/// </summary>
public interface ISovdMDnsInfo : IMDnsInfo
{
    /// <summary>
    /// Gets the port number.
    /// </summary>
    ushort Port { get; }

    /// <summary>
    /// Gets the access URL path.
    /// </summary>
    string AccessUrl { get; }

    /// <summary>
    /// Gets the chassis ID.
    /// </summary>
    string ChassisId { get; }

    /// <summary>
    /// Gets the VIN.
    /// </summary>
    string Vin { get; }
}
