namespace Torronix.ApciPlus.Data.Cache;

/// <summary>
/// A unit joined with its physical dimension (CacheContext.VerifyAllUnits).
/// </summary>
internal class QueryUnitAndPhysicalDimension
{
	/// <summary>
	/// The unit fields mirror Unit. DimGlobalId stands where Unit holds PhysicalDimensionFk, and
	/// the Dim fields flatten the joined dimension into the same row.
	/// </summary>
	public string UnitGlobalId { get; set; } = null!;
	public double FactorSIToUnit { get; set; }
	public double OffsetSiToUnit { get; set; }
	public uint UnitCaptionId { get; set; }
	public string UnitDefaultCaption { get; set; } = null!;
	public int DeltaNumberOfDecimals { get; set; }
	public bool InvertCalculationSIToUnit { get; set; }
	public string UnitGroup { get; set; } = null!;
	public string DimGlobalId { get; set; } = null!;
	public uint DimCaptionId { get; set; }
	public string DimDefaultCaption { get; set; } = null!;
}
