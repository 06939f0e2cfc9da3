using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2
{
    /// <summary>
    ///     Represents the response to a <see cref="Tea2NodeRequest" />.
    /// </summary>
    public class Tea2NodeResponse : ITea2NodeResponse
    {
        /// <summary>
        ///     Gets and sets whether the operation was cancelled. A value of
        ///     <c>null</c> indicates that the operation has not been started yet.
        /// </summary>
        public bool? Cancelled { get; set; }

        /// <summary>
        ///     Gets and sets the error that may have occurred during the
        ///     operation.
        /// </summary>
        public ApciPlusWrapperException Error { get; set; }

        /// <summary>
        ///     Gets and sets the progress of the operation in a 0 - 100 %
        ///     interval.
        /// </summary>
        public uint Progress { get; set; }

        /// <summary>
        ///     Gets and sets the nodes that were found.
        /// </summary>
        public IReadOnlyList<ITea2Node> Nodes { get; set; }

        /// <summary>
        /// Explicit implementation exposes the Tea2 nodes through the general node interface
        /// without copying the list.
        /// </summary>
        IReadOnlyList<INode> INodeResponse.Nodes => Nodes;
    }
}
