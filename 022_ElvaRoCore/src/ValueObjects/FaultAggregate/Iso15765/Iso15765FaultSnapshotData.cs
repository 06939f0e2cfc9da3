using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765
{
    /// <summary>
    /// Represents a Iso15765 fault snapshot data
    /// </summary>
    public class Iso15765FaultSnapshotData
        : ValueObjectBase<Iso15765FaultSnapshotData, IIso15765FaultSnapshotData>, IIso15765FaultSnapshotData
    {
        /// <summary>
        /// Gets or sets the parameter identifier.
        /// </summary>
        /// <value>
        /// The parameter identifier.
        /// </value>
        public IParameterId ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public IValue Value { get; set; }

        /// <summary>
        /// Identifies the snapshot record that this value came from. Several entries of a fault's
        /// Snapshots can share one record number.
        /// </summary>
        public SnapshotRecordNumber RecordNumber { get; set; }
    }
}
