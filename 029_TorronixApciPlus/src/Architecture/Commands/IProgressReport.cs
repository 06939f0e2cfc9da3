/*
 * Exposes progress as a read-only integer percentage.
 */
namespace Torronix.ApciPlus.Architecture.Commands;

public interface IProgressReport
{
	int ProgressPercentage { get; }
}
