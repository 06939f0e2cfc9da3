/*
 * Serializable field identifier with an integer Id, a string Value and lists of texts and flag
 * identifiers. The `= null!` initialisers leave those lists null until they are assigned.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DTCFieldIdentifier
{
	public int Id { get; set; }

	public string Value { get; set; } = null!;

	public List<DTCImplementationInfoText> DTCImplementationInfoTexts { get; set; } = null!;

	public List<DTCFlagIdentifier> DTCFlagIdentifiers { get; set; } = null!;
}
