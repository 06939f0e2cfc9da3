using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault;

/// <summary>
///     Represents a fault, which is a specific instance of an anomaly that has occurred on a given node. It contains an
///     identifier, meant to represent *what* the anomaly is, and the status of it as an instance, meant to represent
///     the occurrence.
/// </summary>
public partial interface IFault : IEquatable<IFault>
{
    /// <summary>
    ///     Gets the node identifier.
    /// </summary>
    INodeIdentifier NodeIdentifier { get; }

    /// <summary>
    ///     Gets the identifier of the fault.
    /// </summary>
    IFaultIdentifier Identifier { get; }

    /// <summary>
    ///     Gets the Torronix fault status.
    /// </summary>
    TorronixFaultStatus TorronixFaultStatus { get; }

    /// <summary>
    ///     Gets the status byte of the fault.
    /// </summary>
    IFaultStatusByte StatusByte { get; }

    /// <summary>
    ///     Gets the fault extended data.
    /// </summary>
    IFaultExtendedData ExtendedData { get; }

    /// <summary>
    ///     Gets the communication protocol associated with the fault.
    /// </summary>
    CommunicationProtocol CommunicationProtocol { get; }
}
