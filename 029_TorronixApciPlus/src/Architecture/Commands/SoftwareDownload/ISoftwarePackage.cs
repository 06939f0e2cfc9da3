/*
 * A software package adds target node info, a bootloader, a software list and an optional hardware
 * part number.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface ISoftwarePackage : IProgrammingPackage
{
	TargetNodeInfo TargetNodeInfo { get; set; }
	IBootloader Bootloader { get; set; }
	IList<ISoftware> Softwares { get; set; }
	string? HardwarePartNumber { get; set; }
}
