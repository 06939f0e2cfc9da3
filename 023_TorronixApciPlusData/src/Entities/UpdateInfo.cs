using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// FromRevision and Revision bound one update. UpdateInformation copies all seven fields.
/// </summary>
[Serializable]
public class UpdateInfo
{
	public DateTime LocalUpdateTime { get; set; }
	public ulong Revision { get; set; }
	public DateTime UpdateDate { get; set; }
	public DateTime RevisionDate { get; set; }
	public ulong FromRevision { get; set; }
	public string Configuration { get; set; } = null!;
	public bool IsPreReleaseVerification { get; set; }
}
