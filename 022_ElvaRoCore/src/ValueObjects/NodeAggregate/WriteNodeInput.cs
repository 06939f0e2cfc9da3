namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Represents the write node input value object.
    /// </summary>
    public class WriteNodeInput : IWriteNodeInput
    {
        /// <summary>
        /// Gets or sets the node programming package.
        /// </summary>
        public INodeProgrammingPackage NodeProgrammingPackage { get; set; }
        /// <summary>
        /// Gets or sets the programming script id.
        /// </summary>
        public string ProgrammingScriptId { get; set; }
    }
}
