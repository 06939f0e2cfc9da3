/*
 * Success carries no data; only Error distinguishes failure, and it is null on success.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ClientDisconnectResponse : IResponse
{
    public ClientDisconnectResponse()
    {
    }
    
    public ClientDisconnectResponse(Error error)
    {
        Error = error;
    }
    
    public Error Error { get; }
}
