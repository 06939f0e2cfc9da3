using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the connection speed for J1939.
/// </summary>
public interface IJ1939ConnectionSpeed : IConnectionSpeed, IEquatable<IJ1939ConnectionSpeed>
{
    /// <summary>
    ///     Gets the channel number.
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
