using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    /// <summary>
    /// Represents a fault reported by an ECU using the <see cref="ProtocolType.Iso15765"/> protocol.
    /// </summary>
    public interface IIso15765Fault : IFault<IIso15765NodeId, IIso15765FaultIdentifier, IIso15765FaultStatus>,
                                      IEquatable<IIso15765Fault>
    {
        /// <summary>
        /// Gets the Diagnostic Trouble Code (DTC) associated with this fault.
        /// </summary>
        public IDtc Dtc { get; }

        /// <summary>
        /// Gets the status byte containing fault state information.
        /// </summary>
        public DtcStatusByte DtcStatusByte { get; }

        /// <summary>
        /// Determines whether the fault is inactive due to healing.
        /// </summary>
        public bool IsInactiveHealed { get; }

        /// <summary>
        /// Determines whether the fault has been recently inactive.
        /// </summary>
        public bool IsInactiveRecent { get; }

        /// <summary>
        /// Gets the Diagnostic Object Identifier associated with the DTC.
        /// </summary>
        public string Doid { get; }

        /// <summary>
        /// Gets the list of snapshot data collected when the fault was reported.
        /// </summary>
        public IReadOnlyList<IIso15765FaultSnapshotData> Snapshots { get; }
    }
}
