using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;

namespace Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;

/// <summary>
/// Properties of a test to be returned.
/// </summary>
public class Tea2PlusTestProperties : ITestProperties
{
	/// <summary> 
	/// Constructor. 
	/// </summary>
	public Tea2PlusTestProperties() { }

	/// <summary> 
	/// Constructor. 
	/// </summary>
	/// <param name="flags"></param>
	public Tea2PlusTestProperties(TestProperty flags)
	{
		Flags = flags;
    }

	/// <summary> 
	/// Set of bits that indicates what data a test shall contain.
	/// </summary>
	public TestProperty Flags { get; set; }

	/// <summary>
	/// Check a bit flag.
	/// </summary>
	/// <param name="propertyMask">Parameter property mask to check</param>
	/// <returns>True if bit flag is set</returns>
	public bool HasFlag(TestProperty propertyMask)
	{
		// True when any bit of the mask is set; an empty mask always gives false.
		return (Flags & propertyMask) > 0;
	}

	/// <summary>
	/// Check if a number of bit flags are set. Other bit flags not tested may or may not be set. 
	/// </summary>
	/// <param name="propertyMask">Parameter property mask to check</param>
	/// <returns>True if bit flags are set. False if bit flags not specified is in property mask or if a bit flags aren't set</returns>
	public bool HasAllFlags(TestProperty propertyMask)
	{
		// True only when every bit of the mask is set; an empty mask always gives true.
		return (Flags & propertyMask) == propertyMask;
	}
}
