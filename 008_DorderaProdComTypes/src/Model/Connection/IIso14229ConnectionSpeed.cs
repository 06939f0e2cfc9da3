using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the connection speed for ISO14229.
/// </summary>
public interface IIso14229ConnectionSpeed : IConnectionSpeed, IEquatable<IIso14229ConnectionSpeed>
{
    /// <summary>
    ///     Gets the CAN ID list.
    /// </summary>
    IReadOnlyList<uint> CanIdList { get; }

    /// <summary>
    ///     Gets the channel.
    /// </summary>
    uint Channel { get; }

    /// <summary>
    ///     Gets the communication protocol.
    /// </summary>
    new CommunicationProtocol CommunicationProtocol { get; }

    /// <summary>
    ///     Gets the speed.
    /// </summary>
    uint Speed { get; }
}
