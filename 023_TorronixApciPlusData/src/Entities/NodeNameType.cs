using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Family holds a NodeNameFamily Value. The NodeNameFamily object may be null.
/// </summary>
[Serializable]
public class NodeNameType
{
	public ushort Value { get; set; }
	public ushort Family { get; set; }
	public uint CaptionId { get; set; }
	public string? DefaultCaption { get; set; }
	public string? Description { get; set; }
	public NodeNameFamily? NodeNameFamily { get; set; }
}
