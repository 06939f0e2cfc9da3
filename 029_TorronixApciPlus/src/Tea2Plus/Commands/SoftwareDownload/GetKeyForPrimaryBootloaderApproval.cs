/*
 * Callback that computes key bytes from a PBL part number and a seed.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

public delegate byte[] GetKeyForPrimaryBootloaderApproval(string pblPartNumber, byte[] seed);
