using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    /// <summary>
    /// Represents a J1587 fault freeze frame data.
    /// </summary>
    public class J1587FaultFreezeFrameValue
        : ValueObjectBase<J1587FaultFreezeFrameValue, IJ1587FaultFreezeFrameValue>,
            IJ1587FaultFreezeFrameValue
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public IValue Value { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid { get; set; }
    }
}
