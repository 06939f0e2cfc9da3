/*
 * Firmware kind as a byte-sized code; zero means unknown.
 */
namespace AdapterLocate.Windows.Models;

public enum FirmwareType : byte
{
    Unknown = 0,
    Regular = 1,
    Secure = 2
}
