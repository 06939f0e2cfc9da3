using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Represents a node's software query value object.
    /// </summary>
    public class Software
        : ValueObjectBase<Software, ISoftware>, ISoftware
    {
        /// <summary>
        /// Gets or sets the part number.
        /// </summary>
        public string PartNumber { get; set; }

    }
}
