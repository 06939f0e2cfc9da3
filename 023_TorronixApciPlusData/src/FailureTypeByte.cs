/*
 * Caption for one failure type byte; Merge replaces entries whose Value matches.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class FailureTypeByte
{
	public byte Value { get; set; }

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;
}
