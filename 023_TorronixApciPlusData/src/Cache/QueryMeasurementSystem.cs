namespace Torronix.ApciPlus.Data.Cache;

/// <summary>
/// A measurement system joined with one of its unit rows (CacheContext.VerifyMeasurmentSystems).
/// </summary>
internal class QueryMeasurementSystem
{
	public string GlobalId { get; set; } = null!;
	public uint CaptionId { get; set; }
	public string? DefaultCaption { get; set; }
	public string? PhysicalDimensionFk { get; set; }
	public string? UnitGroupFk { get; set; }
	public string? UnitFk { get; set; }
	public bool IsDefaultUnit { get; set; }
}
