/*
 * Access modes; ReadOnly is 0, so it is the default value.
 */
namespace Torronix.ApciPlus.Architecture.Entities;

public enum AccessModeType
{
	ReadOnly = 0,
	WriteOnly,
	ReadWrite
}
