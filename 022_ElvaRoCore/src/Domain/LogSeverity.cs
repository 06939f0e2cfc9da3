namespace ElvaRo.Core.Domain;

/// <summary>
/// Severity of the program's logs. The infrastructure names Info, the actor model Information:
/// they are one value.
/// </summary>
public enum LogSeverity
{
    Debug,

    Info,

    Information = Info,

    Warning,

    Error,

    Fatal,
}
