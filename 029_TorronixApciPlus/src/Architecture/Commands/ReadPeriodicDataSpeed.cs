/*
 * Speeds start at 1, so the default value 0 matches no member.
 */
namespace Torronix.ApciPlus.Architecture.Commands;

public enum ReadPeriodicDataSpeed
{
	Slow = 1,
	Medium,
	Fast
}
