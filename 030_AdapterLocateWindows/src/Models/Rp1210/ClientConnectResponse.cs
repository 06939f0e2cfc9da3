/*
 * Holds either the new client id or an Error; the other member stays at its default.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ClientConnectResponse : IResponse
{
    public ClientConnectResponse(short clientId)
    {
        ClientId = clientId;
    }
    
    /// <summary>
    /// Leaves ClientId at 0, so a caller must check Error first.
    /// </summary>
    public ClientConnectResponse(Error error)
    {
        Error = error;
    }

    public short ClientId { get; }
    
    public Error Error { get; }
}
