using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Device;

/// <summary>
///     Interface for information related to a generic RP1210 protocol.
/// </summary>
public interface IGenericRp1210ProtocolInfo : IEquatable<IGenericRp1210ProtocolInfo>
{
    /// <summary>
    ///     Gets the protocol identifier.
    /// </summary>
    int ProtocolId { get; }

    /// <summary>
    ///     Gets the protocol description.
    /// </summary>
    string ProtocolDescription { get; }

    /// <summary>
    ///     Gets the protocol speed.
    /// </summary>
    string ProtocolSpeed { get; }

    /// <summary>
    ///     Gets the protocol string.
    /// </summary>
    string ProtocolString { get; }

    /// <summary>
    ///     Gets the protocol parameters.
    /// </summary>
    string ProtocolParams { get; }

    /// <summary>
    ///     Gets the devices associated with the protocol.
    /// </summary>
    IReadOnlyList<int> Devices { get; }
}
