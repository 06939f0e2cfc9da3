/*
 * Two named addressing widths, 32-bit and 64-bit, for internal use only.
 */
namespace Torronix.ApciPlus.Data
{
	internal enum CTreeAddressing {
		x32bit,
		x64bit
	}
}
