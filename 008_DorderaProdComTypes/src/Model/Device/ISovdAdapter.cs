using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An interface for information related to a specific Sovd adapter.
/// </summary>
public interface ISovdAdapter : IAdapter, IEquatable<ISovdAdapter>
{
    /// <summary>
    ///     Gets the IP adress for the adapter.
    /// </summary>
    string IpAddress { get; }

    /// <summary>
    ///     Gets the URL for accessing the adapter.
    /// </summary>
    string AccessUrl { get; }

    /// <summary>
    ///     Gets the type of the adapter.
    /// </summary>
    new AdapterType AdapterType { get; }
}
