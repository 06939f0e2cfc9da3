/*
 * Pairs an integer Id with a caption id; DatabaseMetadata keeps these in a string-keyed
 * dictionary.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class SovdTextStorage
{
	public int Id { get; set; }

	public uint CaptionId { get; set; }
}
