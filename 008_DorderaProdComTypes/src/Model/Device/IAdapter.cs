using System;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Interface for a communication adapter.
/// </summary>
public interface IAdapter : IEquatable<IAdapter>
{
    /// <summary>
    ///     Gets the type of the adapter.
    /// </summary>
    AdapterType AdapterType { get; }
}
