using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Units starts empty. Each Unit refers back to this GlobalId through PhysicalDimensionFk.
/// </summary>
[Serializable]
public class PhysicalDimension
{
	public string GlobalId { get; set; } = null!;
	public uint CaptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
	public List<Unit> Units { get; set; } = [];
}
