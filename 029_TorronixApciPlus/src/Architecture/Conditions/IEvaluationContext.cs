/*
 * Variables are added, then read or set by name; SetValue reports success as a bool.
 */
namespace Torronix.ApciPlus.Architecture.Conditions;

public interface IEvaluationContext
{
	void Add(IContextVariable var);
	object? GetValue(string variable);
	bool SetValue(string variable, object? value);
}
