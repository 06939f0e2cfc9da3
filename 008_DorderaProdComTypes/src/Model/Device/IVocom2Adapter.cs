using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Interface for a Vocom 2 device.
/// </summary>
public interface IVocom2Adapter : IAdapter, IEquatable<IVocom2Adapter>
{
    /// <summary>
    ///     Gets the type of the adapter.
    /// </summary>
    new AdapterType AdapterType { get; }

    /// <summary>
    ///     Gets the method used for authentication.
    /// </summary>
    AuthenticationMethod AuthenticationMethod { get; }

    /// <summary>
    ///     Gets the IP address of the adapter.
    /// </summary>
    string IpAddress { get; }

    /// <summary>
    ///     Gets the device type.
    /// </summary>
    Vocom2Type Type { get; }

    /// <summary>
    ///     Gets the serial number.
    /// </summary>
    string SerialNumber { get; }
}
