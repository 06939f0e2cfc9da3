/*
 * Caption entry with an integer Id; DatabaseMetadata keeps these in an int-keyed dictionary.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class GenericItemStorage
{
	public int Id { get; set; }

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;
}
