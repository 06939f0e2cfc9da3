/*
 * Snapshot record: a list of snapshot data entries plus a separate list of errors.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Snapshot record.
	/// </summary>
    public interface ITea2PlusSnapshot
	{
		IReadOnlyList<ITea2PlusSnapshotData> Snapshots { get; }
		IReadOnlyList<System.Exception> Errors { get; }
	}
}
