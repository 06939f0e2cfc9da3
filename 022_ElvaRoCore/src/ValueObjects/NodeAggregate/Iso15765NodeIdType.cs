namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Chooses how a node is looked up. NodeName is zero and so is the default.
    /// </summary>
    public enum Iso15765NodeIdType
    {
        /// <summary>
        /// Should be used when ECUs node name shall be used to find node.
        /// </summary>
        NodeName,
        /// <summary>
        /// Should be used when ECUs physical address shall be used to find node.
        /// </summary>
        PhysicalAddress,
    }
}
