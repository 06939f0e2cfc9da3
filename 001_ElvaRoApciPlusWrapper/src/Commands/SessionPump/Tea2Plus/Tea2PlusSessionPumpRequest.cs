using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;

/// <summary>
/// Keeps the control units on the connection in the extended session for the given duration.
/// </summary>
public class Tea2PlusSessionPumpRequest : IRequest<ITea2PlusSessionPumpResponse>
{
    public Tea2PlusSessionPumpRequest(IConnection connection, TimeSpan duration)
    {
        Connection = connection;
        Duration = duration;
    }

    public IConnection Connection { get; }

    public TimeSpan Duration { get; }
}
