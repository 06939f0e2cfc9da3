using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    /// <summary>
    /// Fault key for ISO 15765. It repeats the DTC bytes and failure type next to the owning node,
    /// so it identifies a fault without the fault object. It exposes both
    /// DiagnosticObjectIdentifier and Doid, and RawDtc keeps the device text unparsed.
    /// </summary>
    public interface IIso15765FaultIdentifier : IFaultIdentifier, IEquatable<IIso15765FaultIdentifier>
    {
        /// <summary>
        /// Gets the Diagnostic Object Identifier.
        /// </summary>
        public string DiagnosticObjectIdentifier { get; }

        /// <summary>
        /// Byte used to describe the failure type and its cause.
        /// </summary>
        public byte FailureTypeByte { get; }

        /// <summary>
        /// Displayed value of the dtc failure component identifier.
        /// </summary>
        public string FailureComponentIdentifierDisplayValue { get; }

        /// <summary>
        /// The node where the identifier is generated in.
        /// </summary>
        public IIso15765NodeId NodeId { get; }

        /// <summary>
        /// High byte of the DTC (failure component identifier high byte).
        /// </summary>
        public byte HighByte { get; }

        /// <summary>
        /// Middle byte of the DTC (failure component identifier low byte).
        /// </summary>
        public byte MiddleByte { get; }

        /// <summary>
        /// Gets the Diagnostic Object Identifier associated with the DTC.
        /// </summary>
        public string Doid { get; }

        /// <summary>
        /// Gets the raw Diagnostic Trouble Code as returned by the device.
        /// </summary>
        public string RawDtc { get; }
    }
}
