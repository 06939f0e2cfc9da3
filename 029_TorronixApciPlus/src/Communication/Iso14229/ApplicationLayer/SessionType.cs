namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Diagnostic session types of DiagnosticSessionControl (0x10).
    /// </summary>
    public enum SessionType : byte
    {
        DefaultSession = 0x01,
        ProgrammingSession = 0x02,
        ExtendedDiagnosticSession = 0x03,
    }
}
