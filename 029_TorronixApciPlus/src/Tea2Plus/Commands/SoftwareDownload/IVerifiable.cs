/*
 * Objects that check themselves through a single Verify call.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

internal interface IVerifiable
{
    void Verify();
}
