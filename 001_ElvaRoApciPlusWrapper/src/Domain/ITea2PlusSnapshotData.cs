using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// (1-n) Snapshot data (<see cref="ISnapshotObjectId"/>).
	/// </summary>
	public interface ITea2PlusSnapshotData
	{
		/// <summary>
		/// Identifier of the snapshot object.
		/// </summary>
		IParameterId ParameterId { get; }
		/// <summary>
		/// Decoded value record.
		/// </summary>
		IValueRecord Value { get; }
		/// <summary>
		/// Record number it came from.
		/// </summary>
		SnapshotRecordNumber RecordNumber { get; }
	}
}
