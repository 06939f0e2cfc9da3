using System;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// Id is an int key apart from the string Value. ModuleType defaults to the enum's 0 value.
/// </summary>
[Serializable]
public class PartNumber
{
	public int Id { get; set; }
	public string Value { get; set; } = null!;
	public uint CaptionId { get; set; }
	public string DefaultCaption { get; set; } = null!;
	public ModuleType ModuleType { get; set; }
}
