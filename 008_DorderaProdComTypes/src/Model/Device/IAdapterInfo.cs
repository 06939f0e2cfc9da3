using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     An interface for information related to a specific type of adapter.
/// </summary>
public interface IAdapterInfo : IEquatable<IAdapterInfo>
{
    /// <summary>
    ///     Gets the type of the adapter.
    /// </summary>
    AdapterType AdapterType { get; }

    /// <summary>
    ///     Gets a value indicating whether the adapter supports DoIP.
    /// </summary>
    bool IsDoipSupported { get; }
}
