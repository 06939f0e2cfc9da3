using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represent the snapshot of a fault by containing parameter and value.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusSnapshotData : ITea2PlusSnapshotData
    {
        /// <inheritdoc />
        public IParameterId ParameterId { get; set; }

        /// <inheritdoc />
        public IValueRecord Value { get; set; }

        /// <inheritdoc />
        public SnapshotRecordNumber RecordNumber { get; set; }
    }
}
