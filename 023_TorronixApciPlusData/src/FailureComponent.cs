/*
 * Caption for a diagnostic object; Merge uses DiagnosticObjectId as the replacement key.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class FailureComponent
{
	public string DiagnosticObjectId { get; set; } = null!;

	public uint CaptionId { get; set; }

	public string DefaultCaption { get; set; } = null!;
}
