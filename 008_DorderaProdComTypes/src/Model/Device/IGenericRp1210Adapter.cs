using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Interface for a generic RP1210 adapter.
/// </summary>
public interface IGenericRp1210Adapter : IAdapter, IEquatable<IGenericRp1210Adapter>
{
    /// <summary>
    ///     Gets the adapter type.
    /// </summary>
    new AdapterType AdapterType { get; }

    /// <summary>
    ///     Gets the description of the adapter.
    /// </summary>
    string Description { get; }

    /// <summary>
    ///     Gets the device identifier.
    /// </summary>
    short DeviceId { get; }

    /// <summary>
    ///     Gets the path to the DLL.
    /// </summary>
    string DllPath { get; }

    /// <summary>
    ///     Gets the name of the adapter.
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     Gets the RP1210 name.
    /// </summary>
    string Rp1210Name { get; }
}
