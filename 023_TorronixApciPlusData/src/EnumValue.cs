/*
 * One enumeration entry: a ulong Value with caption and Identifier, plus EnumFk and a reference
 * back to its Enum.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class EnumValue
{
	public ulong Value { get; set; }

	public string EnumFk { get; set; } = null!;

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;

	public string Identifier { get; set; } = null!;

	public Enum Enum { get; set; } = null!;
}
