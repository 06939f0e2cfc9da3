/*
 * Common shape of anything programmed into a node: timeouts, a nullable DoIP switch, security
 * data, an optional secondary bootloader, sizes, the software address range and an optional
 * validation time.
 */
namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface IProgrammingPackage : IDisposable
{
	PackageProgrammingTimeouts PackageProgrammingTimeouts { get; }
	bool? DoipEnabled { get; }
	object? SecurityData { get; set; }
	ISoftware? SecondaryBootloader { get; set; }
	/// <summary>
	/// The total size is kept apart from the total software size, so the two values can differ.
	/// </summary>
	long TotalSize { get; }
	long TotalSoftwareSize { get; }
	uint LowSoftwareAddress { get; }
	uint HighSoftwareAddress { get; }
	ISoftwareProcessingTime? SoftwareValidationTime { get; }
}
