/*
 * Bit flags for parameter requests; 0x02 has no name, and there is no All value.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Commands.ParameterRequest;

[Flags]
public enum ParameterProperty
{
	TranslatedTexts = 0x01,
	Definition = 0x04,
	Binding = 0x08,
	Value = 0x10,
	Groups = 0x20,
	RelatedValues = 0x40
}
