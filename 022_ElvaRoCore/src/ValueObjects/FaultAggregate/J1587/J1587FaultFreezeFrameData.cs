using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    /// <summary>
    /// Represents a J1587 fault freeze frame value.
    /// </summary>
    public class J1587FaultFreezeFrameData
        : ValueObjectBase<J1587FaultFreezeFrameData, IJ1587FaultFreezeFrameData>,
            IJ1587FaultFreezeFrameData
    {

        /// <summary>
        /// Gets or sets the parameter identifier.
        /// </summary>
        /// <value>
        /// The parameter identifier.
        /// </value>
        public IParameterId ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the time header.
        /// </summary>
        /// <value>
        /// The time header.
        /// </value>
        public IReadOnlyList<IJ1587FaultFreezeFrameValue> Values { get; set; }
    }
}
