/*
 * Serializable caption for one status bit; DatabaseMetadata.Merge uses Bit as the key when
 * replacing entries.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DTCStatusFlag
{
	public byte Bit { get; set; }
	public uint CaptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
}
