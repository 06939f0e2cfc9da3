/*
 * Bus speeds in bit/s, e.g. 500 * 1000 = 500000; DontCare is 0.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

public enum ProgrammingBusSpeed
{
    DontCare = 0,
    Baud250kbps = 250 * 1000,
    Baud500kbps = 500 * 1000,
    Baud1000kbps = 1000 * 1000
}
