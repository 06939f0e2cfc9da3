using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// MeasurementSystemToUnits starts empty. GlobalId and DefaultCaption may be null.
/// </summary>
[Serializable]
public class MeasurementSystem
{
	public string? GlobalId { get; set; }
	public uint CaptionId { get; set; }
	public string? DefaultCaption { get; set; }
	public List<MeasurementSystemToUnit> MeasurementSystemToUnits { get; set; } = [];
}
