using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    ///     Queries the specified sub-networks for existing subsystems and their
    ///     corresponding fault information.
    /// </summary>
    public class Tea2PlusNodeRequest : INodeRequest<INodeRequestFilter, ITea2PlusNodeRequestProperties>, IRequest<ITea2PlusNodeResponse>
    {
        /// <summary>
        ///     Gets or sets the connection used to communicate with the vehicle.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        ///     Gets or sets the data source, that is, the source of the nodes to
        ///     process.
        /// </summary>
        public IDataSource DataSource { get; set; }

        /// <summary>
        ///     Gets or sets the filter that will be used to narrow the result.
        /// </summary>
        public INodeRequestFilter Filter { get; set; }

        /// <summary>
        /// Explicit implementation satisfies the non-generic interface with the same filter
        /// instance.
        /// </summary>
        INodeRequestFilter INodeRequest.Filter => Filter;

        /// <summary>
        ///     Gets or sets the properties that will be decorated.
        /// </summary>
        public ITea2PlusNodeRequestProperties Properties { get; set; }

        /// <summary>
        /// Explicit implementation exposes the Tea2Plus properties through the general properties
        /// interface.
        /// </summary>
        INodeRequestProperties INodeRequest.Properties => Properties;

        /// <summary>
        ///     Gets and sets the priority of the
        ///     <see cref="Tea2PlusNodeRequest" />.
        /// </summary>
        public int Priority { get; set; }
    }
}
