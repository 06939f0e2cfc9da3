/*
 * Bit flags for test requests; All is 0xF, which covers every named bit.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
[Flags]
public enum TestProperty
{
	TranslatedTexts = 0x01,
	Definition = 0x04,
	Binding = 0x08,
	All = 0xF
}
