/*
 * Serializable formula with a string Expression and Category, matched by GlobalId when merged.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class Formula
{
	public string GlobalId { get; set; } = null!;
	public string Expression { get; set; } = null!;
	public string Category { get; set; } = null!;
}
