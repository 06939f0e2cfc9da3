using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Stores conversion data only; this class applies none of it. Factor, offset and the invert flag
/// are kept as read, and DeltaNumberOfDecimals is a signed int.
/// </summary>
[Serializable]
public class Unit
{
	public string GlobalId { get; set; } = null!;
	public double FactorSIToUnit { get; set; }
	public double OffsetSiToUnit { get; set; }
	public string PhysicalDimensionFk { get; set; } = null!;
	public uint CaptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
	public int DeltaNumberOfDecimals { get; set; }
	public bool InvertCalculationSIToUnit { get; set; }
	public string UnitGroup { get; set; } = null!;
	public PhysicalDimension? PhysicalDimension { get; set; }
}
