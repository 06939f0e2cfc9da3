/*
 * Returns translated captions keyed by uint for the given text property values.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture;

public interface ITextDataSource : IDataSource
{
	Dictionary<uint, string> FillWithTranslatedCaptions(IEnumerable<TextPropertyValue> ids);
}
