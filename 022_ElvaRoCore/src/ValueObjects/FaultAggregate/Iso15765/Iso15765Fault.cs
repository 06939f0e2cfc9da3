using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    /// <summary>
    /// Represents an ISO 15765-4 fault
    /// </summary>
    public class Iso15765Fault : ValueObjectBase<Iso15765Fault, IIso15765Fault,
        IFault<IIso15765NodeId, IIso15765FaultIdentifier, IIso15765FaultStatus>, IFault>, IIso15765Fault
    {
        /// <summary>
        /// Gets or sets the DTC.
        /// </summary>
        /// <value>
        /// The DTC.
        /// </value>
        public IDtc Dtc { get; set; }

        /// <summary>
        /// Gets or sets the DTC status byte.
        /// </summary>
        /// <value>
        /// The DTC status byte.
        /// </value>
        public DtcStatusByte DtcStatusByte { get; set; }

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
        public IIso15765NodeId NodeId { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public IIso15765FaultIdentifier Identifier { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public IIso15765FaultStatus FaultStatus { get; set; }

        /// <summary>
        /// Gets or sets the extended data.
        /// </summary>
        /// <value>
        /// The extended data.
        /// </value>
        public IFaultExtendedData FaultExtendedData { get; set; }

        /// <summary>
        /// Gets or sets the Snapshot Data.
        /// </summary>
        public IReadOnlyList<IIso15765FaultSnapshotData> Snapshots { get; set; }
    }
}
