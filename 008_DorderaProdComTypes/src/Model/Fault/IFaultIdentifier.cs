/*
 * Base contract for fault identifiers; each protocol-specific identifier carries the communication
 * protocol it belongs to.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IFaultIdentifier : IEquatable<IFaultIdentifier>
    {
        public CommunicationProtocol CommunicationProtocol { get; }
    }
}
