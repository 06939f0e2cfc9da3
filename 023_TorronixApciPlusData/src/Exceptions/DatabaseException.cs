namespace Torronix.ApciPlus.Data.Exceptions;

/// <summary>
/// A database file that cannot be opened, read or patched.
/// </summary>
public class DatabaseException : Exception
{
	public DatabaseException(string databasePath, string message, Exception? innerException = null)
		: base($"{message} (database: {databasePath})", innerException)
	{
		DatabasePath = databasePath;
	}

	public string DatabasePath { get; }
}
