using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2
{
    /// <summary>
    ///     Queries the specified sub-networks for existing subsystems and their
    ///     corresponding fault information.
    /// </summary>
    public class Tea2NodeRequest : INodeRequest<IMidFilter, ITea2NodeRequestProperties>, IRequest<ITea2NodeResponse>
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
        public IMidFilter Filter { get; set; }

        /// <summary>
        /// Explicit implementation lets the interface expose the base filter type while callers of
        /// this class work with the MID filter.
        /// </summary>
        INodeRequestFilter INodeRequest.Filter => Filter;

        /// <summary>
        ///     Gets or sets the properties that will be decorated.
        /// </summary>
        public ITea2NodeRequestProperties Properties { get; set; }

        /// <summary>
        /// Explicit implementation lets the interface expose the base properties type while callers
        /// of this class keep the Tea2-specific properties.
        /// </summary>
        INodeRequestProperties INodeRequest.Properties => Properties;

        /// <summary>
        ///     Gets and sets the priority of the <see cref="Tea2NodeRequest" />.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        ///     Gets or sets the MIDs to be removed from the collection of
        ///     detected MIDs.
        /// </summary>
        public IReadOnlyList<byte> MidsToExclude { get; set; }

        /// <summary>
        ///     Gets or sets custom timeouts for the subassembly read method.
        /// </summary>
        public ISaeJ1587Timing CustomSubAssemblyTiming { get; set; }

        /// <summary>
        ///     Gets or sets custom timeouts for the detection method.
        /// </summary>
        public INodeRequestCustomTimeouts CustomDetectionTimeouts { get; set; }
    }
}
