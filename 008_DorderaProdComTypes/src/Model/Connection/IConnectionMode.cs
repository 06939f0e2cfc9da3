using System;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the connection modes available for the adapter.
/// </summary>
public interface IConnectionMode : IEquatable<IConnectionMode>
{
    /// <summary>
    ///     Gets the type of the connection mode.
    /// </summary>
    ConnectionModeType Type { get; }
}
