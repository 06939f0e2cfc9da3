using System;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Value;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IIso14229FaultSnapshotData : IEquatable<IIso14229FaultSnapshotData>
    {
        /* An IIso14229FaultSnapshotData is represented by a ParameterIdentifier,
         * with the Value the values from the snapshot
         */

        public IParameterIdentifier ParameterIdentifier { get; }

        /// <summary>
        /// Read value for this parameter as stored in the snapshot record.
        /// </summary>
        public IValue Value { get; }

        /// <summary>
        /// Tells which stored record this value came from, when both are read.
        /// </summary>
        public SnapshotRecordType SnapshotRecordType { get; }
    }
}
