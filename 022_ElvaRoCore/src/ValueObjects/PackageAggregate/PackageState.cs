/*
 * Package lifecycle that runs from a pending download through caching to reporting, or ends in
 * Failed.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public enum PackageState
{
	DownloadPending,
	Downloading,
	Cached,
	ReportPending,
	Reporting,
	Reported,
	Failed
}
