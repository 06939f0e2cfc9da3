/*
 * Test request properties: a TestProperty flag set with two mask checks, HasFlag and HasAllFlags.
 */
namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;

public interface ITestProperties : IProperties
{
	TestProperty Flags { get; set; }
	bool HasFlag(TestProperty propertyMask);
	bool HasAllFlags(TestProperty propertyMask);
}
