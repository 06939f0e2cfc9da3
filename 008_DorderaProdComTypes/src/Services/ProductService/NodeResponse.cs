namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    /// The <see cref="NodeResponse"/> class defines a node response for a control unit.
    /// </summary>
    public class NodeResponse : INodeResponse
    {
        /// <summary>
        /// Constructor of node response.
        /// </summary>
        public NodeResponse()
        {
        }

        /// <summary>
        /// Constructor of node response.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="progress">The progress in percent.</param>
        public NodeResponse(INode? node, uint progress)
            : this()
        {
            // A null node is allowed, and the progress-only constructor relies on this.
            this.Node = node;
            // The value is stored as passed, with no range check.
            this.Progress = progress;
        }

        /// <summary>
        /// Constructor of node response.
        /// </summary>
        /// <param name="progress">The progress in percent.</param>
        public NodeResponse(uint progress)
            : this(null, progress)
        {
        }

        /// <summary>
        /// Gets or sets the node.
        /// </summary>
        public INode? Node { get; set; }

        /// <summary>
        /// Gets or sets the progress from start of call up to response (0 till 100%).
        /// </summary>
        public uint Progress { get; set; }
    }
}
