using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    ///     Provides a mechanism for resetting one specific node or all nodes
    ///     in current vehicle.
    /// </summary>
    public class Tea2PlusResetNodeRequest : IRequest<ITea2PlusResetNodeResponse>
    {
        /// <summary>
        ///     Provides a mechanism for resetting one specific node or all nodes
        ///     in current vehicle.
        /// </summary>
        /// <param name="connection">
        ///     Connection to current vehicle.
        /// </param>
        /// <param name="resetType">
        ///     Gets and sets whether the node is reset hard or just turned off for a short time.
        /// </param>
        /// <param name="nodes">
        ///     Nodes that are to be reset.
        /// </param>
        public Tea2PlusResetNodeRequest(IConnection connection, ECUResetSubfunction resetType, IReadOnlyList<ITea2PlusNode> nodes = default)
        {
            // The connection is required; nodes may be left null, which the reset request treats
            // as resetting all nodes.
            ArgumentNullException.ThrowIfNull(connection, nameof(connection));
            ArgumentNullException.ThrowIfNull(resetType, nameof(resetType));

            Connection = connection;
            ResetType = resetType;
            // The caller's node list is stored as given, not copied.
            Nodes = nodes;
        }

        /// <summary>
        ///     Connection to current vehicle.
        /// </summary>
        public IConnection Connection { get; }

        /// <summary>
        ///     Gets and sets if the reset should be a HardReset or a ResetToNormal.
        /// </summary>
        public ECUResetSubfunction ResetType { get; }

        /// <summary>
        ///    Gets and sets the node list that will be reset.
        /// </summary>
        public IReadOnlyList<ITea2PlusNode> Nodes { get; }
    }
}
