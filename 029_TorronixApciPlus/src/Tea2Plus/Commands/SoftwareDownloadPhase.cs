/*
 * Software download phases: Bootloader or Softwares.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands;

public enum SoftwareDownloadPhase
{
    Bootloader, Softwares
}
