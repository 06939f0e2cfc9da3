namespace Torronix.ApciPlus.Data.Exceptions;

/// <summary>
/// Security data (keys of a main software) in the database that cannot be used.
/// </summary>
public class SecurityDataDatabaseException : Exception
{
	public SecurityDataDatabaseException(string message)
		: base(message)
	{
	}
}
