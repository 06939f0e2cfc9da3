/*
 * Serializable flag identifier with an Id, a FieldIdentifierFk and a string Value, which stays
 * null until set.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DTCFlagIdentifier
{
	public int Id { get; set; }

	public int FieldIdentifierFk { get; set; }

	public string Value { get; set; } = null!;
}
