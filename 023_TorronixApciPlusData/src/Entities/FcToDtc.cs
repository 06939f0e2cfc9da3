using System;

namespace Torronix.ApciPlus.Data.Entities;

/// <summary>
/// SovdSeverity may be null. FailureTypeByte is a plain byte and is 0 by default.
/// </summary>
[Serializable]
public class FcToDtc
{
	public byte FailureTypeByte { get; set; }
	public int? SovdSeverity { get; set; }
	public string AuthorizedUsageGroups { get; set; } = null!;
}
