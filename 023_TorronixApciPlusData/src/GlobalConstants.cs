namespace Torronix.ApciPlus.Data;

/// <summary>
/// Constants shared by the data sources of this assembly.
/// </summary>
public static class GlobalConstants
{
	/// <summary>
	/// Key of the TEACore context that Tea2PlusData opens when the caller names none.
	/// </summary>
	public const string DefaultTEACoreContextKey = "Default";
}
