/*
 * Serializable caption and Type string for a diagnostic object group; Merge replaces groups that
 * share its string Id.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class DiagnosticObjectGroup
{
	public string Id { get; set; } = null!;

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;

	public string Type { get; set; } = null!;
}
