using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// IsAutoStop and EstimatedTimeSeconds are nullable, while IsSynchronous and LocksAvailable default
/// to false. ExecutionStatus and SubRoutines start empty.
/// </summary>
[Serializable]
public class Routine
{
	public string? DiagnosticObjectId { get; set; }
	public bool IsSynchronous { get; set; }
	public bool? IsAutoStop { get; set; }
	public float? EstimatedTimeSeconds { get; set; }
	public uint CaptionId { get; set; }
	public uint DescriptionId { get; set; }
	public string? DefaultCaption { get; set; }
	public string? DefaultDescription { get; set; }
	public List<ExecutionStatus> ExecutionStatus { get; set; } = [];
	public List<SubRoutine> SubRoutines { get; set; } = [];
	public bool LocksAvailable { get; set; }
}
