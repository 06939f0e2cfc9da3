using Torronix.ApciPlus.Data.Entities;
namespace Torronix.ApciPlus.Data;

/// <summary>
/// What a generated or patched database holds: the revision of its last update.
/// </summary>
public class UpdateInformation
{
	/// <summary>
	/// Takes the values once. Later changes to the UpdateInfo entity do not reach this read-only
	/// object.
	/// </summary>
	public UpdateInformation(UpdateInfo updateInfo)
	{
		Revision = updateInfo.Revision;
		FromRevision = updateInfo.FromRevision;
		UpdateDate = updateInfo.UpdateDate;
		RevisionDate = updateInfo.RevisionDate;
		LocalUpdateTime = updateInfo.LocalUpdateTime;
		Configuration = updateInfo.Configuration;
		IsPreReleaseVerification = updateInfo.IsPreReleaseVerification;
	}

	public ulong Revision { get; }
	public ulong FromRevision { get; }
	public DateTime UpdateDate { get; }
	public DateTime RevisionDate { get; }
	public DateTime LocalUpdateTime { get; }
	public string Configuration { get; }
	public bool IsPreReleaseVerification { get; }
}
