/*
 * Describes an on-vehicle test: its id, sync or async execution, optional input, output and
 * async-start value records, texts, and per-status captions keyed by status byte.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface IOnVehicleTestDefinition
{
	IOnVehicleTestId Id { get; }
	ExecutionType ExecutionType { get; }
	/// <summary>
	/// Valid execution statuses are raw bytes, like the keys of EcuSpecificExecutionStatusCaption.
	/// </summary>
	byte[] ValidExecutionStatusList { get; }
	IValueRecord? Input { get; }
	IValueRecord? Output { get; }
	IValueRecord? AsyncStartOutput { get; }
	string? Caption { get; }
	string? Description { get; }
	Dictionary<byte, string> EcuSpecificExecutionStatusCaption { get; }
	bool AreTextsTranslated { get; }
	void Fill(ITestCaption caption);
	bool IsAutomaticStop { get; }
}
