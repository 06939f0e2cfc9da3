using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    ///     Represents the response to a <see cref="Tea2PlusNodeRequest" />.
    /// </summary>
    public class Tea2PlusNodeResponse : ITea2PlusNodeResponse
    {
        /// <summary>
        ///     Gets and sets the nodes that were found.
        /// </summary>
        public IReadOnlyList<ITea2PlusNode> Nodes { get; set; }

        /// <summary>
        /// Explicit implementation exposes the Tea2Plus nodes through the general node interface
        /// without copying the list.
        /// </summary>
        IReadOnlyList<INode> INodeResponse.Nodes => Nodes;

        /// <summary>
        ///     Gets and sets whether the operation was cancelled. A value of
        ///     <c>null</c> indicates that the operation has not been started yet.
        /// </summary>
        public bool? Cancelled { get; set; }

        /// <summary>
        ///     Gets and sets the progress of the operation in a 0 - 100 %
        ///     interval.
        /// </summary>
        public uint Progress { get; set; }

        /// <summary>
        ///     Gets and sets the error that may have occurred during the
        ///     operation.
        /// </summary>
        public ApciPlusWrapperException Error { get; set; }
    }
}
