using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Same shape as NodeNameFamily. Only DefaultCaption and Description may be null.
/// </summary>
[Serializable]
public class NodeNamePosition
{
	public ushort Value { get; set; }
	public uint CaptionId { get; set; }
	public string? DefaultCaption { get; set; }
	public string? Description { get; set; }
}
