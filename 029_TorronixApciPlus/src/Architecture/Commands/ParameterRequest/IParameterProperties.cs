/*
 * Parameter request properties: a ParameterProperty flag set with two mask checks, HasFlag and
 * HasAllFlags.
 */
namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

public interface IParameterProperties : IProperties
{
	ParameterProperty Flags { get; set; }
	bool HasFlag(ParameterProperty propertyMask);
	bool HasAllFlags(ParameterProperty propertyMask);
}
