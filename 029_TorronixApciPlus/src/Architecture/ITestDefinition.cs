/*
 * A test definition: code, caption, definition text, execution type, optional input, output and
 * async-start data records, automatic stop flag, status texts, data definition texts and a
 * translated flag.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture;

public interface ITestDefinition
{
	string TestCode { get; }
	TextPropertyValue Caption { get; }
	TextPropertyValue Definition { get; }
	ExecutionType ExecutionType { get; }
	IValueRecord? InputDataDefinition { get; }
	IValueRecord? OutputDataDefinition { get; }
	IValueRecord? AsyncStartOutputDataDefinition { get; }
	bool IsAutomaticStop { get; }
	/// <summary>
	/// Status texts are keyed by status byte; DataDefinitionTexts lists the texts for the data
	/// definitions.
	/// </summary>
	Dictionary<byte, TextPropertyValue> EcuSpecificExecutionStatusValues { get; }
	List<TextPropertyValue> DataDefinitionTexts { get; }
	bool AreTextsTranslated { get; }
}
