using System;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// A single flags word for the database status.
/// </summary>
[Serializable]
public class DatabaseStatus
{
	public ulong Flags { get; set; }

	/// <summary>
	/// Flags of a pre-release verification (PRV) database.
	/// </summary>
	public const ulong PRV = (ulong)DatabaseFlags.PreReleaseVerification;
}
