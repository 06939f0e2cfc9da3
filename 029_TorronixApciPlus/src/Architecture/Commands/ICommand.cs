/*
 * Every command exposes a settable integer priority.
 */
namespace Torronix.ApciPlus.Architecture.Commands;

public interface ICommand
{
	int Priority { get; set; }
}
