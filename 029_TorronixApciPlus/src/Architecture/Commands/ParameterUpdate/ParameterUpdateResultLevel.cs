/*
 * Chooses whether update results are given per node or per parameter.
 */
namespace Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;

public enum ParameterUpdateResultLevel
{
	NodeResultLevel,
	ParameterResultLevel
}
