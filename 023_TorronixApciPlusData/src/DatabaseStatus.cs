using System;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// A single flags word for the database status.
/// </summary>
[Serializable]
public class DatabaseStatus
{
	public ulong Flags { get; set; }
}
