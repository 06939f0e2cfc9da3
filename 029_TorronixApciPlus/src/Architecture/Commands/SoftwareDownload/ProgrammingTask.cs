/*
 * Download steps, from authentication through validation, dependency check and approval; Undefined
 * is 0.
 */
namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public enum ProgrammingTask
{
	Undefined,
	Authentication,
	SecondaryBootloaderDownload,
	MemoryErase,
	SoftwareDownload,
	SoftwareValidation,
	DependencyCheck,
	PblApproval
}
