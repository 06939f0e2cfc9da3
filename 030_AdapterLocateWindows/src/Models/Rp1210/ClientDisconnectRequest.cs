/*
 * Names the client id to disconnect, fixed at construction.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ClientDisconnectRequest : IRequest
{
    public short ClientId { get; }

    public ClientDisconnectRequest(short clientId)
    {
        ClientId = clientId;
    }
}
