using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;

/// <summary>
/// Puts the control units on the connection in the extended session.
/// </summary>
public class Tea2PlusExtendedSessionRequest : IRequest<ITea2PlusExtendedSessionResponse>, IExtendedSessionRequest
{
    public Tea2PlusExtendedSessionRequest(IConnection connection)
    {
        Connection = connection;
    }

    public IConnection Connection { get; }
}
