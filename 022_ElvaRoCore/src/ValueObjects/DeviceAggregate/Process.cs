namespace ElvaRo.Core.ValueObjects.DeviceAggregate;

/// <summary>
/// Enumeration of processes.
/// </summary>
public enum Process
{
    /// <summary>
    /// Tech Tool
    /// </summary>
    TechToolUi, 
    /// <summary>
    /// Tech Tool communication service
    /// </summary>
    TechToolSvc, 
    /// <summary>
    /// FIDO Server
    /// </summary>
    FidoSvc, 
    /// <summary>
    /// CLUP Server
    /// </summary>
    ClupSvc, 
    /// <summary>
    /// ESP
    /// </summary>
    BendixEsp, 
    /// <summary>
    /// Oscilloscope application
    /// </summary>
    Oscilloscope, 
    /// <summary>
    /// Performance Suite
    /// </summary>
    Perf, 
    /// <summary>
    /// Diagnostica
    /// </summary>
    Diagnostica
}
