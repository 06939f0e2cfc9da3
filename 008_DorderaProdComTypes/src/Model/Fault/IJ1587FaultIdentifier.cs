/*
 * Identifies a J1587 fault by an integer identifier, a failure mode byte and which of four
 * identifier kinds the number belongs to.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1587FaultIdentifier : IFaultIdentifier, IEquatable<IJ1587FaultIdentifier>
    {
        public int Identifier { get; }

        public byte FailureModeIdentifier { get; }

        public J1587FaultType Type { get; }
    }

    /// <summary>
    /// Implicit numbering gives Pid=0, Sid=1, Ppid=2, Psid=3, so Pid is the default value.
    /// </summary>
    public enum J1587FaultType
    {
        Pid,
        Sid,
        Ppid,
        Psid
    }
}
