using System;

namespace Torronix.ApciPlus.Data
{
	/// <summary>
	/// Rmi is zero, so it is only the absence of PreReleaseVerification and cannot be tested with
	/// HasFlag.
	/// </summary>
	[Flags]
	public enum DatabaseFlags
	{
		// For standard databases
		Rmi = 0x00,
		
		// For PRV databases
		PreReleaseVerification = 0x01
	}

	public enum DatabaseType
	{
		Manufacturing = 1,
		Aftermarket = 2,
		Independentoperator = 3
	}
}
