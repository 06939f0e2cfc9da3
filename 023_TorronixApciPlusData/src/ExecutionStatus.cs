/*
 * Serializable caption for a byte status Id within one diagnostic object.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class ExecutionStatus
{
	public byte Id { get; set; }

	public string DiagnosticObjectId { get; set; } = null!;

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;
}
