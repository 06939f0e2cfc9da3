/*
 * A symptom is a single text.
 */
namespace Torronix.ApciPlus.Architecture;

public interface ISymptom
{
	string Text { get; }
}
