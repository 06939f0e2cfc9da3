using MediatR;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;

/// <summary>
/// TEA2 traffic request.
/// </summary>
public class Tea2TrafficRequest : IRequest<ITea2TrafficRequestResponse>
{
    /// <summary>
    /// Gets or sets the connection.
    /// </summary>
    public IConnection? Connection
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the priority.
    /// </summary>
    public int Priority
    {
        // Passed through the mapper unchanged as far as this class shows; no range check is
        // applied.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the duration in milliseconds.
    /// </summary>
    public int DurationMs
    {
        // Not validated here; zero or negative values reach the library command as given.
        get;
        set;
    }
}
