/*
 * Switches that let a command skip progress items, session control or security access.
 */
namespace Torronix.ApciPlus.Tea2Plus.Commands;

public interface ICommandControl
{
    bool SkipReportingProgressItems { get; }
    bool SkipDiagnosticSessionControl { get; }
    bool SkipSecurityAccess { get; }
}
