#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding the J1587 fault identifier.
    /// </summary>
    public class J1587FaultIdentifier : ValueObjectBase<J1587FaultIdentifier, IJ1587FaultIdentifier, IFaultIdentifier>, IJ1587FaultIdentifier
    {
        /// <summary>
        /// Fixed by the class, so this identifier always reports J1587.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;

        public int Identifier { get; set; }

        /// <summary>
        /// One byte, so the value ranges from 0 to 255.
        /// </summary>
        public byte FailureModeIdentifier { get; set; }

        public J1587FaultType Type { get; set; }
    }
}
