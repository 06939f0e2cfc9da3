/*
 * Gives an integer time estimate for a given piece of software.
 */
namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface ISoftwareProcessingTime
{
	int GetEstimate(ISoftware software);
}
