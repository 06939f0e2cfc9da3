/*
 * One snapshot entry of an ISO 15765 fault: a parameter, its captured value and the snapshot
 * record it belongs to.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    public interface IIso15765FaultSnapshotData : IEquatable<IIso15765FaultSnapshotData>
    {
        public IParameterId ParameterId { get; }

        public IValue Value { get; }

        public SnapshotRecordNumber RecordNumber { get; }
    }
}
