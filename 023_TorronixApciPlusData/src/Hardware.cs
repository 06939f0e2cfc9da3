/*
 * Serializable hardware settings for one part number: reset time limits, a DoipEnabled switch, a
 * VapVersion string and key and hash algorithm choices. Merge matches these by PartNumberValue.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class Hardware
{
	public int PartNumberFk { get; set; }
	public string PartNumberValue { get; set; } = null!;
	public uint MaximumKeyOffOnResetTime { get; set; }
	public uint MaximumHardResetTime { get; set; }
	public bool DoipEnabled { get; set; }
	public string VapVersion { get; set; } = null!;
	public KeyTypeAlgorithm KeyTypeAlgorithm { get; set; }
	public HashAlgorithm HashAlgorithm { get; set; }
}
