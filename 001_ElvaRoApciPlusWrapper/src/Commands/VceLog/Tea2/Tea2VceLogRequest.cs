using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VceLog.Tea2;

/// <summary>
/// Represents a request for retrieving vce logs using tea2 communication.
/// </summary>
public class Tea2VceLogRequest : IRequest<ITea2VceLogResponse>
{
    /// <summary>
    /// Gets or sets the connection used for the vce log operation.
    /// </summary>
    public required IConnection Connection { get; set; }

    /// <summary>
    /// Determines the execution priority of an asynchronous queued command. A higher value indicates a higher
    /// priority.
    /// </summary>
    public int Priority { get; set; }

    /// <summary>
    /// Gets or sets the vce log properties.
    /// </summary>
    public required VceProperties Properties { get; set; }

    /// <summary>
    /// Gets or sets the vce log messages.
    /// </summary>
    public IReadOnlyList<IVceLogMid>? Mids { get; set; }
}
