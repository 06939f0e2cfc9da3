/*
 * Caption and description texts for a test code, plus captions per status byte.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture;

public interface ITestCaption
{
	string TestCode { get; }
	TextPropertyValue Caption { get; }
	TextPropertyValue Description { get; }
	Dictionary<byte, TextPropertyValue> EcuSpecificExecutionStatusCaptions { get; }
}
