/*
 * A named variable with its Type and a settable, nullable value.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Conditions;

public interface IContextVariable
{
	string Name { get; }
	Type Type { get; }
	object? Value { get; set; }
}
