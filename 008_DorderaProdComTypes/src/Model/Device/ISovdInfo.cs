using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An interface for information related to a specific Sovd adapter.
/// </summary>
public interface ISovdInfo : IAdapterInfo, IEquatable<ISovdInfo>
{
    /// <summary>
    ///     Gets the physical ID of the remote server.
    /// </summary>
    string PhysicalId { get; }

    /// <summary>
    ///     Gets the IP address.
    /// </summary>
    string IpAddress { get; }

    /// <summary>
    ///     Gets the URL used for accessing the remote device.
    /// </summary>
    string AccessUrl { get; }

    /// <summary>
    ///     Gets the port.
    /// </summary>
    int Port { get; }

    /// <summary>
    ///     Gets the product identifier.
    /// </summary>
    IProductIdentifier ProductIdentifier { get; }
}
