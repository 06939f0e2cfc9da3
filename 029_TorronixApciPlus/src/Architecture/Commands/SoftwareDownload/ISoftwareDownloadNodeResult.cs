/*
 * Per-node progress and the final outcome of a software download; each is tied to a node through
 * INodable and carries a nullable error.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface ISoftwareDownloadNodeProgress : INodable
{
	Exception? Error { get; }
	int ProgressPercentage { get; }
	SoftwareDownloadDetails Details { get; }
	/// <summary>
	/// A finer scale than the percentage: 10000 parts make the whole, so 2537 is 25.37 percent.
	/// </summary>
	int ProgressPartsPerTenThousand { get; }
}

public interface ISoftwareDownloadNodeResult : INodable
{
	Exception? Error { get; }
	bool Aborted { get; }
}
