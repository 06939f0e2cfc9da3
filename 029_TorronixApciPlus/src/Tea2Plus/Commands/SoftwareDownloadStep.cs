/*
 * The three download steps, declared in the order pre, main, post.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands;

public enum SoftwareDownloadStep
{
    PreProgrammingStep,
    ProgrammingStep,
    PostProgrammingStep
}
