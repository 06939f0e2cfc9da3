/*
 * A bootloader is a programming package with its software and a maximum write time.
 */
namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface IBootloader : IProgrammingPackage
{
	ISoftware Software { get; set; }
	ISoftwareProcessingTime MaximumWriteTime { get; set; }
}
