using System;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the connection modes available for the adapter.
/// </summary>
public interface IStandaloneNonTorronixGroupConnectionMode : IConnectionMode, IEquatable<IStandaloneNonTorronixGroupConnectionMode>
{
    /// <summary>
    ///     Gets the connection mode type.
    /// </summary>
    new ConnectionModeType Type { get; }

    /// <summary>
    ///     Gets the default DiagnosticObjectAddress (Tester's Logical Address) against which communication will be
    ///     established.
    /// </summary>
    byte TesterAddress { get; }
}
