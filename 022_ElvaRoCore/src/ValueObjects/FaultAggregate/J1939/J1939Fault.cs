using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939
{
    /// <summary>
    /// Represents a J1939 fault.
    /// </summary>
    internal class J1939Fault
        : ValueObjectBase<J1939Fault, IJ1939Fault, IFault<IJ1939NodeId, IJ1939FaultIdentifier, IJ1939FaultStatus>, IFault>, IJ1939Fault
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="J1939Fault" /> class.
        /// </summary>
        /// <param name="nodeId">The node identifier.</param>
        /// <param name="faultId">The fault identifier.</param>
        /// <param name="dtcStatus">The DTC status.</param>
        /// <param name="counter">The counter.</param>
        /// <exception cref="ArgumentNullException">nodeId</exception>
        public J1939Fault(
            IJ1939NodeId nodeId,
            IJ1939FaultIdentifier faultId,
            J1939Status dtcStatus,
            byte counter)
        {
            // Only nodeId is checked for null. The fault identifier is stored as given and may be
            // null.
            NodeId = nodeId ?? throw new ArgumentNullException(nameof(nodeId));
            Identifier = faultId;
            Counter = counter;
            DtcStatus = dtcStatus;
            // FaultStatus is derived once here from dtcStatus. It is not recomputed if DtcStatus
            // were later replaced, and its public setter can overwrite it.
            FaultStatus = GetFaultStatus(dtcStatus);
        }

        /// <summary>
        /// The four active variants, emission and permanent included, collapse to Active. The two
        /// previously-active variants map to Inactive. Every other value becomes Undefined.
        /// </summary>
        private static J1939FaultStatus GetFaultStatus(J1939Status j1939Status)
        {
            return j1939Status switch
            {
                J1939Status.Active or J1939Status.EmissionRelatedActive or J1939Status.EmissionPermanent or J1939Status.Permanent => new J1939FaultStatus(J1939FaultState.Active),
                J1939Status.PreviouslyActive or J1939Status.EmissionRelatedPreviouslyActive => new J1939FaultStatus(J1939FaultState.Inactive),
                _ => new J1939FaultStatus(J1939FaultState.Undefined),
            };
        }

        /// <summary>
        /// Gets the FMI Caption.
        /// </summary>
        public string FmiCaption { get; }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Gets the suspect parameter number (counter).
        /// </summary>
        public byte Counter { get; }

        /// <summary>
        /// Gets the DTC status.
        /// </summary>
        public J1939Status DtcStatus { get; }

        /// <summary>
        /// Gets or sets the node identifier.
        /// </summary>
        /// <value>
        /// The node identifier.
        /// </value>
        public IJ1939NodeId NodeId { get; set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public IJ1939FaultIdentifier Identifier { get; set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public IJ1939FaultStatus FaultStatus { get; set; }

        /// <summary>
        /// Gets or sets the extended data.
        /// </summary>
        /// <value>
        /// The extended data.
        /// </value>
        public IFaultExtendedData FaultExtendedData { get; set; }
    }
}
