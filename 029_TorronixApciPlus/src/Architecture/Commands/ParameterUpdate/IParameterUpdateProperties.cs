/*
 * Update options: a result level and two abort switches, one on node error and one on first
 * failure.
 */
namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;

public interface IParameterUpdateProperties
{
	ParameterUpdateResultLevel ResultLevel { get; set; }
	bool AbortOnNodeError { get; set; }
	bool AbortNodeOnFirstFailure { get; set; }
}
