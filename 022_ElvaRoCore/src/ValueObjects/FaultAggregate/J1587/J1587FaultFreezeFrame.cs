using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    /// <summary>
    /// Represents a J1587 fault freeze frame.
    /// </summary>
    public class J1587FaultFreezeFrame
        : ValueObjectBase<J1587FaultFreezeFrame, IJ1587FaultFreezeFrame>, IJ1587FaultFreezeFrame
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public IReadOnlyList<IJ1587FaultFreezeFrameData> Data { get; set; }

        /// <summary>
        /// Gets or sets the time header.
        /// </summary>
        public IReadOnlyList<int> TimeHeader { get; set; }
    }
}
