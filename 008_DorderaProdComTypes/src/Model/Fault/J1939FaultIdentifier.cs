#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding the J1939 fault identifier.
    /// </summary>
    public class J1939FaultIdentifier : ValueObjectBase<J1939FaultIdentifier, IJ1939FaultIdentifier, IFaultIdentifier>, IJ1939FaultIdentifier
    {
        /// <summary>
        /// Fixed by the class, so this identifier always reports J1939.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1939;

        public int SuspectParameterNumber { get; set; }

        /// <summary>
        /// One byte, so the value ranges from 0 to 255.
        /// </summary>
        public byte FailureModeIdentifier { get; set; }
    }
}
