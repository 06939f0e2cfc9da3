namespace ElvaRo.Core.Domain;

/// <summary>
/// Settings of the diagnostic jobs that the client does not choose per request.
/// </summary>
public class InternalOptions
{
    /// <summary>
    /// The access (by address or by identifier) that parameter reads and writes prefer.
    /// </summary>
    public ParameterAccessType PreferredAccessType { get; set; }

    /// <summary>
    /// Lifetime asked for a SOVD DLT log trigger, renewed while the stream runs.
    /// </summary>
    public int DltStreamLifetimeSeconds { get; set; }
}
