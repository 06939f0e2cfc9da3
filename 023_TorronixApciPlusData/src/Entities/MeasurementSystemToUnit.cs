using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Every key and navigation member may be null. IsDefaultUnit is false unless set.
/// </summary>
[Serializable]
public class MeasurementSystemToUnit
{
	public string? MeasurementSystemFk { get; set; }
	public string? PhysicalDimensionFk { get; set; }
	public string? UnitGroupFk { get; set; }
	public string? UnitFk { get; set; }
	public bool IsDefaultUnit { get; set; }
	public MeasurementSystem? MeasurementSystem { get; set; }
	public PhysicalDimension? PhysicalDimension { get; set; }
	public Unit? Unit { get; set; }
}
