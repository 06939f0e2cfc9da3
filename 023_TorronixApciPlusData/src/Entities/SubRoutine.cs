using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Id is a byte, 0 to 255. RoutineFk names the owning routine.
/// </summary>
[Serializable]
public class SubRoutine
{
	public byte Id { get; set; }
	public string RoutineFk { get; set; } = null!;
	public uint CaptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
	public string InputDataDefinition { get; set; } = null!;
	public string OutputDataDefinition { get; set; } = null!;
}
