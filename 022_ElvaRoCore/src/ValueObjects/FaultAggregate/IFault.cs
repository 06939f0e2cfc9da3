namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    /// <summary>
    /// Represents a fault.
    /// </summary>
    public interface IFault<TNodeId, TFaultIdentifier, TFaultStatus> : IFault, IEquatable<IFault<TNodeId, TFaultIdentifier, TFaultStatus>>
        where TNodeId : NodeAggregate.INodeId
        where TFaultIdentifier : IFaultIdentifier
        where TFaultStatus : IFaultStatus
    {
        /// <summary>
        /// Gets the node identifier.
        /// </summary>
        /// <value>
        /// The node identifier.
        /// </value>
        new TNodeId NodeId { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        new TFaultIdentifier Identifier { get; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        new TFaultStatus FaultStatus { get; }

        /// <summary>
        /// These explicit members let any typed fault be used through the non-generic IFault. Each
        /// one returns the strongly typed property above it, so both views always give the same
        /// object. Do not remove them: the non-generic members would then be left unimplemented.
        /// </summary>
        NodeAggregate.INodeId IFault.NodeId => NodeId;

        IFaultIdentifier IFault.Identifier => Identifier;

        IFaultStatus IFault.FaultStatus => FaultStatus;
    }
}
