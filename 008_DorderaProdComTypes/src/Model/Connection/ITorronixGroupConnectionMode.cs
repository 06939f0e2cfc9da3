using System;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the connection modes available for the adapter.
/// </summary>
public interface ITorronixGroupConnectionMode : IConnectionMode, IEquatable<ITorronixGroupConnectionMode>
{
    /// <summary>
    ///     Gets the connection mode type.
    /// </summary>
    new ConnectionModeType Type { get; }
}
