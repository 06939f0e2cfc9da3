namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Represents a node programming package.
    /// This package contains all information required to reprogram an ECU.
    /// </summary>
    public interface INodeProgrammingPackage
    {
        /// <summary>
        /// The node whose software shall be replaced.
        /// </summary>
        INode Node { get; }

        /// <summary>
        /// The list of content references for the <see cref="INodeProgrammingPackage"/> to be programmed on the ECU.
        /// </summary>
        IReadOnlyList<string> ContentReferenceList { get; }
    }
    /// <summary>
    /// Covariant in TNode, so a package for a specific node type can be used where the base package
    /// is expected. Its Node hides the base one.
    /// </summary>
    public interface INodeProgrammingPackage<out TNode> : INodeProgrammingPackage where TNode : INode
    {
        /// <summary>
        /// The node whose software shall be replaced.
        /// </summary>
        new TNode Node { get; }
    }
}
