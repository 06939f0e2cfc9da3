/*
 * Whether a test runs synchronously or asynchronously; Synchronous is the default.
 */
namespace Torronix.ApciPlus.Architecture.Entities;

public enum ExecutionType
{
	Synchronous,
	Asynchronous
}
