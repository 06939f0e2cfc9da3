/*
 * Binds the generic fault to ISO 14229 node and fault identifier types and adds a read-only list
 * of snapshot records, each with parameter, value and record type.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using System;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IIso14229Fault : IFault<IIso14229NodeIdentifier, IIso14229FaultIdentifier>, IEquatable<IIso14229Fault>
    {
        public IReadOnlyList<IIso14229FaultSnapshotData> Snapshots { get; }
    }
}
