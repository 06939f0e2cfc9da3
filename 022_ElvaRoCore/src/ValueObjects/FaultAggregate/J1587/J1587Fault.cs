using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    /// <summary>
    /// Represents a J1587 fault
    /// </summary>
    public class J1587Fault : ValueObjectBase<J1587Fault, IJ1587Fault, IFault<IMid, IJ1587FaultIdentifier, IJ1587FaultStatus>, IFault>, IJ1587Fault
    {
        /// <summary>
        /// Gets or sets the DTC.
        /// </summary>
        /// <value>
        /// The DTC.
        /// </value>
        public IDtc Dtc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is inactive healed.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is inactive healed; otherwise, <c>false</c>.
        /// </value>
        public bool IsInactiveHealed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is inactive recent.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is inactive recent; otherwise, <c>false</c>.
        /// </value>
        public bool IsInactiveRecent { get; set; }

        /// <summary>
        /// Gets or sets the DOID.
        /// </summary>
        public string Doid { get; set; }

        /// <summary>
        /// Gets or sets the node identifier.
        /// </summary>
        /// <value>
        /// The node identifier.
        /// </value>
        public IMid NodeId { get; set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public IJ1587FaultIdentifier Identifier { get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public IJ1587FaultStatus FaultStatus { get; set; }

        /// <summary>
        /// Gets or sets the extended data.
        /// </summary>
        /// <value>
        /// The extended data.
        /// </value>
        public IFaultExtendedData FaultExtendedData { get; set; }

        /// <summary>
        /// Freeze frame data for this fault. It can be null when none was captured.
        /// </summary>
        public IJ1587FaultFreezeFrame FreezeFrame { get; set; }
    }
}
