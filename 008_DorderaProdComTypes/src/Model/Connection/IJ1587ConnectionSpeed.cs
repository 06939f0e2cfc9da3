using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for describing the connection speed for J1587.
/// </summary>
public interface IJ1587ConnectionSpeed : IConnectionSpeed, IEquatable<IJ1587ConnectionSpeed>
{
    /// <summary>
    ///     Gets the communication protocol.
    /// </summary>
    new CommunicationProtocol CommunicationProtocol { get; }
}
