/*
 * Serializable enumeration identified by GlobalId, with a byte DataSize, a caption and its values.
 * The constructor creates an empty EnumValues list, so it starts non-null.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class Enum
{
	public Enum()
	{
		EnumValues = new List<EnumValue>();
	}

	public string GlobalId { get; set; } = null!;

	public byte DataSize { get; set; }

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;

	public List<EnumValue> EnumValues { get; set; } = null!;
}
