/*
 * Three download phases, valued 0 to 2 in declared order.
 */
namespace Torronix.ApciPlus.Tea2
{
    public enum SoftwareDownloadStep
    {
        PreProgrammingStep = 0x00,
        ProgrammingStep = 0x01,
        PostProgrammingStep = 0x02
    }
}
