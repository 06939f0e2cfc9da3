#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding the Iso14229 fault identifier.
    /// </summary>
    public class Iso14229FaultIdentifier : ValueObjectBase<Iso14229FaultIdentifier, IIso14229FaultIdentifier, IFaultIdentifier>, IIso14229FaultIdentifier
    {
        /// <summary>
        /// Fixed by the class, so this identifier always reports ISO14229.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;

        /// <summary>
        /// Kept as a string, not a number.
        /// </summary>
        public string DiagnosticObjectIdentifier { get; set; } = null!;

        /// <summary>
        /// One byte, so the value ranges from 0 to 255.
        /// </summary>
        public byte FailureTypeByte { get; set; }

        public string FailureComponentIdentifierDisplayValue { get; set; } = null!;
    }
}
