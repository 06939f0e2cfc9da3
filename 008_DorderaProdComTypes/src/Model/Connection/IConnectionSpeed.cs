using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Connection;

/// <summary>
///     An interface for a speed used in a given communication protocol to be defined in inheriting classes.
/// </summary>
public interface IConnectionSpeed : IEquatable<IConnectionSpeed>
{
    /// <summary>
    ///     Gets the communication protocol of the connection speed, needed for proper implementation deserialization.
    /// </summary>
    CommunicationProtocol CommunicationProtocol { get; }
}
